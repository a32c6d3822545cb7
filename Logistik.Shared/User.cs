/*
 * The signed-in user as set by Authentication.Login and cleared by Logout.
 */
namespace Logistik.Shared
{
    public class User
    {
        public string UserName { get; set; }
        public string FullName { get; set; }
        public bool IsAuthenticated { get; set; }
    }
}
