/*
 * Backs the login page. Email and Password bind to inputs, LoginCommand sends them to the
 * authentication service, and SubmitChangeRequestCommand asks for a password-recovery email for
 * Email. The constructor resolves its services through Locate and then starts Loader, which fills
 * Email with the username the authentication service returns. The command properties build a new
 * TaskLoaderCommand on each read, so the setters raise PropertyChanged for those command names,
 * and the view then fetches commands whose can-execute check sees the current input.
 */
using System;
using System.Threading.Tasks;

using TeltaLor.Authentication;
using TeltaLor.Resources;
using TeltaLor.Services;
using TeltaLor.Utils;

using Sharpnado.TaskLoaderView;

namespace TeltaLor.ViewModels
{
    public class LoginPageViewModel : ViewModelBase
    {
        private readonly IDialogsService dialogsService;
        private readonly IAuthenticationService authenticationService;
        private TaskLoaderNotifier loader;

        private string email;
        private string password;

        public TaskLoaderCommand LoginCommand => new TaskLoaderCommand(Login, CanExecuteLogin);

        public TaskLoaderNotifier Loader
        {
            get => loader;
            protected set
            {
                if (Equals(loader, value))
                {
                    return;
                }

                loader = value;
                OnPropertyChanged();
            }
        }

        private bool CanExecuteLogin(object arg)
        {
            // Login is allowed only when both fields are non-empty, and a whitespace-only value
            // still passes.
            return !String.IsNullOrEmpty(email) && !String.IsNullOrEmpty(password);
        }

        public LoginPageViewModel() : this(null, null)
        {
        }

        public LoginPageViewModel(IAuthenticationService authenticationService = null, IDialogsService dialogsService = null) : base(null)
        {
            this.dialogsService = dialogsService.Locate();
            this.authenticationService = authenticationService.Locate();

            Loader = new TaskLoaderNotifier();
            // Initialize ignores isRefreshing and finishes at once, after copying the saved
            // username into Email.
            Loader.Load(Initialize);
        }

        private Task Initialize(bool isRefreshing)
        {
            var savedUsername = authenticationService.GetUsername();
            Email = savedUsername;
            return Task.CompletedTask;
        }

        public string Email
        {
            get => email;
            set
            {
                if (string.Equals(email, value, StringComparison.Ordinal))
                {
                    return;
                }

                email = value;
                OnPropertyChanged(nameof(LoginCommand));
                // The recovery request uses only Email, so the Password setter does not notify
                // SubmitChangeRequestCommand.
                OnPropertyChanged(nameof(SubmitChangeRequestCommand));
                OnPropertyChanged();
            }
        }

        public string Password
        {
            get => password;
            set
            {
                if (string.Equals(password, value, StringComparison.Ordinal))
                {
                    return;
                }

                password = value;
                OnPropertyChanged(nameof(LoginCommand));
                OnPropertyChanged();
            }
        }

        private async Task Login()
        {
            var loginResponse = await authenticationService.Login(new TeltaLor.Domain.Authentication.LoginRequest(email, password, "password"), false);
            if (loginResponse.Success)
            {
                // On success the method waits five seconds before it completes, so the command
                // stays busy for that time.
                await Task.Delay(5000);
            }
            else
            {
                // The service's error description is shown, or the FailedToSignIn resource text
                // when that description is null.
                dialogsService.ShowErrorToast(loginResponse?.ErrorDescription ?? AppResource.FailedToSignIn);
            }
        }

        public TaskLoaderCommand SubmitChangeRequestCommand => new TaskLoaderCommand(SubmitChangeRequest);

        public async Task SubmitChangeRequest()
        {
            var result = await authenticationService.ForgotPassword(Email);
            if (result.Success)
            {
                dialogsService.ShowSuccessToast(AppResource.PasswordRecoveryEmailSent);
            }
            else
            {
                // On failure the service's message is shown as it comes back.
                dialogsService.ShowErrorToast(result.Message);
            }
        }
    }
}
