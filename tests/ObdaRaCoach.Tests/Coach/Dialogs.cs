using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ObdaRa.Coach.Tests.Coach
{
    /// <summary>
    /// Answers the modal windows that a job opens, as a user would: each window that opens while
    /// the action runs is handed to the next answer, which fills it in and closes it. A window
    /// no answer is left for is cancelled and reported, so no test waits for a user.
    /// </summary>
    public static class Dialogs
    {
        public static List<string> Answer(Action action, params Action<Form>[] answers)
        {
            Queue<Action<Form>> pending = new Queue<Action<Form>>(answers);
            List<string> unexpected = new List<string>();
            HashSet<Form> handled = new HashSet<Form>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !handled.Contains(f));
                if (form == null)
                    return;
                handled.Add(form);
                if (pending.Count > 0)
                    pending.Dequeue()(form);
                else
                {
                    unexpected.Add(form.GetType().Name + ": " + form.Text + " " + string.Join(" | ", form.Controls.Cast<Control>().Select(c => c.Text)));
                    form.DialogResult = DialogResult.Cancel;
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            Assert.True(pending.Count == 0, "Fewer windows opened than answers given.");
            return unexpected;
        }

        /// <summary>Closes a message box or dialog with the given result.</summary>
        public static Action<Form> Close(DialogResult result)
        {
            return form => form.DialogResult = result;
        }
    }
}
