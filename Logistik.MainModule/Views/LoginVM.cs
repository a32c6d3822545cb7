/*
 * Backs the login form. The view binds to UserName and Message and calls LoginCommand, and the
 * view's code-behind fills Password. Login hands both credentials to the shared Authentication
 * object and turns its result string into a message for the user. It then publishes that result so
 * that other parts of the shell can react.
 */
using System.ComponentModel.Composition;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Logistik.Shared;
using Microsoft.Practices.Prism.Events;

namespace Logistik.ViewModels
{
    /// <summary>
    /// Logs the user in and publishes the result ("Ok", "Invalid" or "Error") on
    /// LoginCompletedEvent.
    /// </summary>
    [Export("LoginVM", typeof(ViewModelBase))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LoginVM : WorkspaceViewModel
    {
        /// <summary>
        /// Used only to publish LoginCompletedEvent when a login attempt ends.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        private string _userName;
        private string _message;

        [ImportingConstructor]
        public LoginVM(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // No CanExecute is given, so the command is always enabled, even with an empty user
            // name or password.
            LoginCommand = new RelayCommand(Login);
        }

        public RelayCommand LoginCommand { get; private set; }

        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                RaisePropertyChanged("UserName");
            }
        }

        /// <summary>
        /// Raises no change notification, because it is written from the view's PasswordBox handler
        /// rather than bound.
        /// </summary>
        public string Password { get; set; }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                RaisePropertyChanged("Message");
            }
        }

        private void Login()
        {
            // Runs synchronously on the caller's thread, which for a command is the UI thread, and
            // blocks until the database answers.
            string result = AppContext.Current.Authentication.Login(UserName, Password);
            switch (result)
            {
                case "Invalid":
                    Message = "Pogrešno korisničko ime ili lozinka!";
                    break;
                case "Error":
                    Message = "Greška pri prijavi!";
                    break;
                // Covers "Ok" and any other string, and clears a message left by an earlier failed
                // attempt.
                default:
                    Message = "";
                    break;
            }

            // Published after Message is set and for every outcome, so subscribers must check for
            // "Ok" themselves.
            _eventAggregator.GetEvent<LoginCompletedEvent>().Publish(result);
        }
    }
}
