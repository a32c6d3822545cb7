/*
 * Shared base types for view models. IViewIdData gives a view an id and a title, and
 * WorkspaceViewModel is the MVVM Light base for workspace pages.
 */
using System;
using GalaSoft.MvvmLight;

namespace Logistik.Shared
{
    public interface IViewIdData
    {
        Guid ViewID { get; set; }
        string ViewTitle { get; set; }
    }

    public abstract class WorkspaceViewModel : ViewModelBase
    {
    }
}
