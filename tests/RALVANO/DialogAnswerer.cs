/*
 * A background thread stands in for the person at the desktop: every 50 ms it looks through the
 * open WinForms forms, records the text of each modal form it has not seen yet, and closes that
 * form with an answer. The answer is the next one queued through Answer, or Yes for Yes/No and
 * Yes/No/Cancel boxes and OK for any other box. Take hands the recorded texts to the test and
 * clears them, under the same lock the watcher uses. Start must run before the boxes appear, and
 * queued answers are used in the order the watcher finds boxes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace RALVANO.Tests.Jobs
{
    /// <summary>
    /// The user in front of the program's WinForms message boxes (under Xvfb): records each box's
    /// text and answers it, with the next queued answer or else OK / Yes.
    /// </summary>
    public static class DialogAnswerer
    {
        /// <summary>
        /// Filled by the test thread and emptied by the watcher thread, which is why it is a
        /// concurrent queue; each newly found modal form takes one answer.
        /// </summary>
        static readonly ConcurrentQueue<DialogResult> s_Answers = new ConcurrentQueue<DialogResult>();
        /// <summary>
        /// Shared by the watcher and Take, so every access locks on the list itself.
        /// </summary>
        static readonly List<string> s_Shown = new List<string>();
        static Thread s_Thread;

        public static void Start()
        {
            // A second call keeps the existing watcher, so two threads never compete for the same
            // queued answers.
            if (s_Thread != null) return;
            // A background thread, so the endless watch loop does not keep the test process alive.
            s_Thread = new Thread(Watch) { IsBackground = true };
            s_Thread.Start();
        }

        public static void Answer(params DialogResult[] answers)
        {
            foreach (var a in answers) s_Answers.Enqueue(a);
        }

        /// <summary>The texts shown since the last call.</summary>
        public static List<string> Take()
        {
            lock (s_Shown)
            {
                var shown = s_Shown.ToList();
                s_Shown.Clear();
                return shown;
            }
        }

        /// <summary>A field of Mono's message box form.</summary>
        static object Field(Form form, string name) =>
            form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(form);

        static void Watch()
        {
            // Forms already answered, so a box that is still open after its answer is neither
            // recorded nor answered a second time.
            var answered = new HashSet<Form>();
            while (true)
            {
                Thread.Sleep(50);
                Form[] forms;
                // The watcher copies the open forms from a thread other than the UI thread, and
                // the copy can fail if a form opens or closes at that moment; that round is
                // skipped and tried again after the next sleep.
                try { forms = Application.OpenForms.Cast<Form>().ToArray(); }
                catch (InvalidOperationException) { continue; }
                foreach (var form in forms.Where(f => f.Modal && !answered.Contains(f)))
                {
                    answered.Add(form);
                    // Reads the message from the form's private field; if the field is missing or
                    // is not a string, the form's title is recorded instead.
                    var text = Field(form, "msgbox_text") as string ?? form.Text;
                    lock (s_Shown) s_Shown.Add(text);
                    // With no such field the box is treated as OK-only. For example, a YesNoCancel
                    // box with an empty queue is answered Yes.
                    var buttons = Field(form, "msgbox_buttons") as MessageBoxButtons? ?? MessageBoxButtons.OK;
                    DialogResult answer;
                    if (!s_Answers.TryDequeue(out answer))
                        answer = buttons == MessageBoxButtons.YesNo || buttons == MessageBoxButtons.YesNoCancel ? DialogResult.Yes : DialogResult.OK;
                    // The result is set on the form's own UI thread; under WinForms, setting
                    // DialogResult on a modal form closes it.
                    form.BeginInvoke(new Action(() => form.DialogResult = answer));
                }
            }
        }
    }
}
