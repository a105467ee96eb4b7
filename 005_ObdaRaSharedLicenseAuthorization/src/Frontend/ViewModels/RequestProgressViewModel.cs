/*
 * Progress of one server request of the dialog: its steps with their status, the percentage the
 * server call reports, and the cancellation. Start and Stop tell the dialog through the mediator
 * that a request runs, which locks the provider list and OK. Closing the dialog while a request
 * runs cancels the request and keeps the dialog open until it has ended.
 */
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using ObdaRa.Shared.License.Authorization.Contract;
using ObdaRa.Shared.License.Authorization.Data;
using ObdaRa.Shared.License.Authorization.Frontend.Common;
using ObdaRa.Shared.License.Authorization.Frontend.Contract;
using ObdaRa.Shared.License.Authorization.Frontend.Data;

namespace ObdaRa.Shared.License.Authorization.Frontend.ViewModels
{
    /// <summary>
    /// One instance serves one request at a time: Start and Stop bracket the call, and the
    /// cancellation source marks the running state in between.
    /// </summary>
    internal class RequestProgressViewModel : ViewModelBase, IAuthRequestNotifyProgress, IMediatorSink<AuthMediatorMessage>
    {
        #region Percentage Property

        public static readonly DependencyProperty PercentageProperty;

        /// <summary>
        /// Null until the server call reports a value, and Start sets it back to null for each new
        /// request.
        /// </summary>
        private static readonly DependencyPropertyKey PercentagePropertyKey = DependencyProperty.RegisterReadOnly(
            "Percentage",
            typeof(int?),
            typeof(RequestProgressViewModel),
            new PropertyMetadata(null));

        #endregion

        #region Message Property

        public static readonly DependencyProperty MessageProperty;

        private static readonly DependencyPropertyKey MessagePropertyKey = DependencyProperty.RegisterReadOnly(
            "Message",
            typeof(string),
            typeof(RequestProgressViewModel),
            new PropertyMetadata(string.Empty));

        #endregion

        static RequestProgressViewModel()
        {
            PercentageProperty = PercentagePropertyKey.DependencyProperty;
            MessageProperty = MessagePropertyKey.DependencyProperty;
        }

        private readonly IMediator<AuthMediatorMessage> mediator;
        /// <summary>
        /// Set only between Start and Stop; IsRunning is derived from it alone.
        /// </summary>
        private CancellationTokenSource cancellation;

        public RequestProgressViewModel(IMediator<AuthMediatorMessage> mediator)
        {
            this.mediator = mediator;
            this.Steps = new ObservableCollection<ProgressStep>();
            // The command can execute only while a request runs.
            this.CancelCommand = new DelegateCommand(this.Cancel, () => this.IsRunning);

            // Subscribed for the whole lifetime of the object, not only while a request runs.
            this.mediator.Subscribe(AuthMediatorMessage.Closing, this);
        }

        public ObservableCollection<ProgressStep> Steps { get; private set; }

        public int? Percentage
        {
            get { return (int?)GetValue(PercentageProperty); }
            private set { SetValue(PercentagePropertyKey, value); }
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            private set { SetValue(MessagePropertyKey, value); }
        }

        public ICommand CancelCommand { get; private set; }

        public bool IsRunning
        {
            get { return this.cancellation != null; }
        }

        /// <summary>
        /// Clears the previous request's message, percentage and steps, then adds one step per
        /// title; the registration passes one title, so it gets one step at index 0.
        /// </summary>
        public CancellationToken Start(string message, params string[] stepTitles)
        {
            this.Message = message;
            this.Percentage = null;
            this.Steps.Clear();
            foreach (string title in stepTitles)
            {
                this.Steps.Add(new ProgressStep(title));
            }

            // The source is created before RequestRunning is sent, so IsRunning is already true
            // for anything that reacts to that message.
            this.cancellation = new CancellationTokenSource();
            this.mediator.Notify(AuthMediatorMessage.RequestRunning, true);
            return this.cancellation.Token;
        }

        public void Stop()
        {
            // With the source cleared, Cancel does nothing and a later Closing is no longer
            // answered.
            this.cancellation = null;
            this.mediator.Notify(AuthMediatorMessage.RequestRunning, false);
        }

        private void Cancel()
        {
            // Guards a cancel that arrives after Stop, when no source exists.
            if (this.cancellation != null)
            {
                this.cancellation.Cancel();
            }
        }

        #region IAuthRequestNotifyProgress

        public void SetProgressStep(int stepIndex, ProgressStepStatus status)
        {
            // Indexes outside the current steps are ignored: with one step, an update for index 1
            // changes nothing.
            if (stepIndex >= 0 && stepIndex < this.Steps.Count)
            {
                this.Steps[stepIndex].Status = status;
            }
        }

        public void NotifyProgress(int? percentage)
        {
            this.Percentage = percentage;
        }

        #endregion

        bool IMediatorSink<AuthMediatorMessage>.OnNotify(AuthMediatorMessage message, object param)
        {
            // Only Closing while a request runs is answered: the request is cancelled and true is
            // returned; any other message, or Closing while idle, returns false.
            if (message == AuthMediatorMessage.Closing && this.IsRunning)
            {
                this.Cancel();
                return true;
            }
            return false;
        }
    }
}
