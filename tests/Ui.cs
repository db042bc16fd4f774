using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using COM_A;
using Xunit;

// The tests share one UI thread and its dialog answers.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace COM_A.Tests
{
    /// <summary>
    /// Runs the forms under test on one UI thread with a message loop, and answers the dialogs
    /// they open as a user would: a message box with the next queued DialogResult (else OK or
    /// Yes), a file dialog by typing the next queued path and pressing its button, any other
    /// dialog with the next queued Action&lt;Form&gt;.
    /// </summary>
    static class Ui
    {
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        static Control host;
        static Thread thread;
        static readonly HashSet<Form> handled = new HashSet<Form>();
        public static readonly Queue<object> Answers = new Queue<object>();
        public static readonly List<string> Messages = new List<string>();

        static void Start()
        {
            ManualResetEvent ready = new ManualResetEvent(false);
            thread = new Thread(() =>
            {
                host = new Control();
                host.CreateControl();
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 50;
                timer.Tick += (s, e) => AnswerDialogs();
                timer.Start();
                ready.Set();
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
        }

        public static T Do<T>(Func<T> f)
        {
            if (thread == null || !thread.IsAlive)
                Start();
            return (T)host.Invoke(f);
        }

        /// <summary>True once Application.Exit has ended the UI thread's message loop.</summary>
        public static bool Exited()
        {
            return thread.Join(10000);
        }

        public static void Do(Action a)
        {
            Do<object>(() => { a(); return null; });
        }

        /// <summary>Creates and shows a Form1 as Program does (Load runs), with no message left over.</summary>
        public static Form1 NewForm()
        {
            Form1 form = Do(() => { Form1 f = new Form1(); f.Show(); return f; });
            Do(() => { Answers.Clear(); Messages.Clear(); });
            return form;
        }

        public static void Close(Form1 form)
        {
            Do(() => form.Dispose());
        }

        public static T Get<T>(Form1 form, string name)
        {
            return (T)typeof(Form1).GetField(name, Hidden).GetValue(form);
        }

        public static void Set(Form1 form, string name, object value)
        {
            typeof(Form1).GetField(name, Hidden).SetValue(form, value);
        }

        public static string Cell(Form1 form, int row, int column)
        {
            return Do(() => Convert.ToString(Get<DataGridView>(form, "dataGridView1").Rows[row].Cells[column].Value));
        }

        public static int Rows(Form1 form)
        {
            return Do(() => Get<DataGridView>(form, "dataGridView1").Rows.Count);
        }

        /// <summary>Clicks a row of the grid (0-based), as the mouse does: it selects the row alone.</summary>
        public static void ClickRow(Form1 form, int row)
        {
            DataGridView grid = Get<DataGridView>(form, "dataGridView1");
            Do(() => { grid.ClearSelection(); grid.Rows[row].Selected = true; });
            Raise(grid, "OnCellClick", new DataGridViewCellEventArgs(1, row));
        }

        public static void Click(Form1 form, string name)
        {
            object item = typeof(Form1).GetField(name, Hidden).GetValue(form);
            if (item is ToolStripItem)
                Do(() => ((ToolStripItem)item).PerformClick());
            else if (item is Button)
                Do(() => ((Button)item).PerformClick());
            else
                Raise((Control)item, "OnClick", EventArgs.Empty);
        }

        /// <summary>An answer for the counter dialog: its type, first and last value, then its button.</summary>
        public static Action<Form> CounterDialog(int type, string start, string end)
        {
            return dialog =>
            {
                AllControls(dialog).OfType<ComboBox>().Single().SelectedIndex = type - 1;
                TextBox[] values = AllControls(dialog).OfType<TextBox>().ToArray();
                values[0].Text = start;
                values[1].Text = end;
                ((InputSN)dialog).btnInsert.PerformClick();
            };
        }

        /// <summary>Raises an event of a control the way the control itself does.</summary>
        public static void Raise(Control control, string onEvent, EventArgs e)
        {
            Do(() => control.GetType().GetMethod(onEvent, Hidden, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e }));
        }

        /// <summary>Types the text into a text box key by key, then Enter.</summary>
        public static void Type(TextBox box, string text, bool enter = true)
        {
            Do(() => box.Focus());
            foreach (char c in text + (enter ? "\r" : ""))
            {
                KeyPressEventArgs e = new KeyPressEventArgs(c);
                Raise(box, "OnKeyPress", e);
                if (!e.Handled && c != '\r')
                    Do(() => { box.SelectedText = c.ToString(); });
            }
        }

        /// <summary>Types each marker into line 1 and presses Enter.</summary>
        public static void Add(Form1 form, params string[] markers)
        {
            foreach (string m in markers)
                Type(Get<TextBox>(form, "tbInLine1"), m);
        }

        public static bool WaitFor(Func<bool> condition, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                if (Do(condition))
                    return true;
                Thread.Sleep(50);
            }
            return false;
        }

        static void AnswerDialogs()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (f is Form1 || !f.Visible || !handled.Add(f))
                    continue;
                string type = f.GetType().Name;
                if (type == "MessageBoxForm")
                {
                    Messages.Add((string)f.GetType().GetField("msgbox_text", Hidden).GetValue(f));
                    Button[] buttons = ((Button[])f.GetType().GetField("buttons", Hidden).GetValue(f)).Where(b => b != null).ToArray();
                    DialogResult answer = Answers.Count > 0 && Answers.Peek() is DialogResult ? (DialogResult)Answers.Dequeue() : DialogResult.None;
                    // Mono's buttons are told apart by their texts: "OK", "Yes", "No", ...
                    Button button = buttons.FirstOrDefault(b => b.Text == answer.ToString())
                        ?? buttons.FirstOrDefault(b => b.Text == "OK")
                        ?? buttons.First(b => b.Text == "Yes");
                    Later(() => button.PerformClick());
                }
                else if (type == "DialogForm")
                {
                    string path = Answers.Count > 0 ? Answers.Dequeue() as string : null;
                    if (path == null)
                    {
                        f.DialogResult = DialogResult.Cancel;
                        continue;
                    }
                    ComboBox name = AllControls(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                    name.Text = path;
                    Later(() => ((Button)f.AcceptButton).PerformClick());
                }
                else if (Answers.Count > 0 && Answers.Peek() is Action<Form>)
                {
                    Action<Form> answer = (Action<Form>)Answers.Dequeue();
                    Later(() => answer(f));
                }
            }
            handled.RemoveWhere(f => f.IsDisposed || !f.Visible);
        }

        // Answers after the timer tick returns, since a dialog opened by the answer needs the timer.
        static void Later(Action answer)
        {
            host.BeginInvoke(answer);
        }

        public static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in AllControls(c))
                    yield return child;
            }
        }
    }
}
