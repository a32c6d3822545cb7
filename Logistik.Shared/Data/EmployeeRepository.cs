namespace Logistik.Data
{
    public class EmployeeRepository : Repository
    {
        /// <summary>
        /// True when an admin employee exists.
        /// </summary>
        public bool CheckAdmin()
        {
            return System.Convert.ToInt64(Scalar("SELECT COUNT(*) FROM employees WHERE isadmin")) > 0;
        }

        /// <summary>
        /// The full name of the employee with this user name and password, or null when none fits.
        /// </summary>
        public string GetFullName(string userName, string password)
        {
            return (string)Scalar("SELECT fullname FROM employees WHERE username = @p0 AND password = @p1", userName, password);
        }
    }
}
