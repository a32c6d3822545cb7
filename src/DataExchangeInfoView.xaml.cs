/*
 * WPF user control exported to MEF under the name DataExchangeInfoView; each import gets a new
 * instance.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Logistik
{
    [Export("DataExchangeInfoView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class DataExchangeInfoView : UserControl
    {
        public DataExchangeInfoView()
        {
            InitializeComponent();
        }
    }
}
