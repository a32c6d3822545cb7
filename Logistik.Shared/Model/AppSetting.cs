/*
 * One row of the appsettings table: the parameter id and its value.
 */
namespace Logistik.Model
{
    public class AppSetting
    {
        public string ParameterID { get; set; }
        public string ParamValue { get; set; }
    }
}
