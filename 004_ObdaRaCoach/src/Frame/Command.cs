/*
 * Do runs BeforeExecute, then Execute, then AfterExecute with Execute's result. If Execute throws,
 * AfterExecute(false) still runs before the exception is rethrown. DoExecute runs Execute alone,
 * without either hook.
 */
namespace ObdaRa.Coach.Frame
{
    public class Command : ICommand
    {
        public Command() { }

        protected virtual void BeforeExecute() { }
        protected virtual bool Execute() { return false; }
        protected virtual void AfterExecute(bool successful) { }

        //========== ICommand implementation ==========

        public bool DoExecute() {
            return Execute();
        }

        public void Do() {
            BeforeExecute();

            bool result = false;
            try {
                result = Execute();
            }
            catch {
                AfterExecute(false);
                throw;
            }

            AfterExecute(result);
        }
    }
}
