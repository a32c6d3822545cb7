/*
 * Checks credentials against the employees table and keeps the signed-in user in
 * AppContext.Current.User. Login opens an EmployeeRepository only for the length of the call.
 */
using System;
using Logistik.Data;

namespace Logistik.Shared
{
    public class Authentication
    {
        /// <summary>
        /// "Ok" sets AppContext.Current.User; "Invalid" for an unknown user or a wrong password;
        /// "Error" when the database cannot be asked.
        /// </summary>
        public string Login(string userName, string password)
        {
            // Any exception is caught, including one from building the repository, such as a
            // missing connection string, or from the query. Each of these becomes "Error".
            try
            {
                using (EmployeeRepository repository = new EmployeeRepository())
                {
                    string fullName = repository.GetFullName(userName, password);
                    // GetFullName gives null when no row matches, so a wrong password and an
                    // unknown user give the same answer.
                    if (fullName == null)
                        return "Invalid";

                    AppContext.Current.User = new User { UserName = userName, FullName = fullName, IsAuthenticated = true };
                    return "Ok";
                }
            }
            catch (Exception)
            {
                return "Error";
            }
        }

        /// <summary>
        /// Clears the flag only when the name matches the current user; the User object itself
        /// stays in place.
        /// </summary>
        public void Logout(string userName)
        {
            User user = AppContext.Current.User;
            if (user != null && user.UserName == userName)
                user.IsAuthenticated = false;
        }
    }
}
