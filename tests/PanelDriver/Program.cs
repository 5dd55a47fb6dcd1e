/*
 * Drives the configuration panel from a script on standard input, one step at a time, so a test
 * can compare the printed lines. Main parses each line into a verb and a settings dictionary, Run
 * presses the matching button, and Pump lets the panel process its messages for a while. A button
 * that opens a modal dialog blocks until the dialog closes, so a 100 ms timer answers dialogs from
 * inside their own message loop. The static fields carry the current step's settings and answer to
 * that timer, and two sets remember which profile dialogs were already filled and saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Garlavia.WIMS.Interfaces.Dispatcher.Config;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Tests
{
    /// <summary>
    /// Opens the configuration panel as Program.Main does and runs the steps read from standard
    /// input, one a line, tab separated: a verb, then name=value settings. A modal dialog that a
    /// step opens is filled in and saved, and a message box is answered (its text printed as
    /// "box ..."). A service button's step prints how long it took and whether the dispatcher
    /// that ran before it still runs ("pressed"). After each step the panel's state is printed
    /// ("row", "logging", "service").
    /// </summary>
    static class Program
    {
        private static ConfigurationPanel panel;
        private static Dictionary<string, string> settings;
        private static string answer;
        /// <summary>
        /// Dialogs FillProfile has already run on, so later ticks do not refill them.
        /// </summary>
        private static HashSet<Form> filled = new HashSet<Form>();
        /// <summary>
        /// Dialogs whose Save was clicked; one still open on a later tick is cancelled.
        /// </summary>
        private static HashSet<Form> saved = new HashSet<Form>();

        [STAThread]
        static int Main()
        {
            try
            {
                panel = new ConfigurationPanel();
                panel.Show();
                // There is no Application.Run: the panel handles messages only while Pump calls
                // DoEvents or a modal dialog runs its own loop.
                Pump(500);
                System.Windows.Forms.Timer dialogs = new System.Windows.Forms.Timer();
                dialogs.Interval = 100;
                dialogs.Tick += AnswerDialogs;
                dialogs.Start();
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string[] words = line.Split('\t');
                    // Each word splits at its first '=' only, so a value may hold '='; a word
                    // without '=' or a repeated name throws, which ends the run with an error line
                    // and exit code 1.
                    settings = words.Skip(1).Select(w => w.Split(new[] { '=' }, 2)).ToDictionary(w => w[0], w => w[1]);
                    // The message box button to press, OK when the step names none.
                    answer = Setting("answer") ?? "OK";
                    Run(words[0]);
                    PrintState();
                }
                panel.Close();
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("error " + e);
                return 1;
            }
        }

        private static string Setting(string name)
        {
            string value;
            return settings.TryGetValue(name, out value) ? value : null;
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all nested controls; a missing name throws from the index.
            return (T)parent.Controls.Find(name, true)[0];
        }

        private static void Pump(int milliseconds)
        {
            // Processes queued messages every 20 ms for the given time; the 1200 ms after each
            // step gives the panel time to react before its state is printed.
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private static void Run(string verb)
        {
            if (verb == "add" || verb == "edit" || verb == "remove")
            {
                if (verb != "add")
                {
                    // Edit and remove act on the selected rows, so exactly the rows whose profile
                    // name equals the profile setting are selected.
                    DataGridView grid = Find<DataGridView>(panel, "dgridProfiles");
                    grid.ClearSelection();
                    foreach (DataGridViewRow row in grid.Rows)
                    {
                        row.Selected = ((ProfileData)row.DataBoundItem).colProfileName == Setting("profile");
                    }
                }
                // The verb gives the button name, e.g. edit gives btnEdit.
                Press(Find<Button>(panel, "btn" + char.ToUpper(verb[0]) + verb.Substring(1)));
            }
            else if (verb == "logging")
            {
                Find<TextBox>(panel, "txtLoggingPath").Text = Setting("path");
                Find<TextBox>(panel, "txtKeepLogsFor").Text = Setting("days");
                Find<ComboBox>(panel, "cmbVerbosity").SelectedItem = Setting("verbosity");
                Press(Find<Button>(panel, "btnSave"));
            }
            else if (verb == "help")
            {
                Press(Find<Button>(panel, "btnShowHelp"));
            }
            else if (verb != "state")
            {
                // the process named in the ServiceController stand-in's lock file
                string lockFile = Path.Combine(Path.GetTempPath(), "GarlaviaWIMSDispatcher.lock");
                // The process ID recorded before the press, or none; /proc/<id> afterwards shows
                // whether that dispatcher still runs, and /proc/none never exists.
                string before = File.Exists(lockFile) ? File.ReadAllText(lockFile).Trim() : "none";
                DateTime start = DateTime.Now;
                // Any other verb names a service button as written, e.g. Start gives
                // btnServiceStart; the elapsed time is printed in whole seconds.
                Press(Find<Button>(panel, "btnService" + verb));
                Console.WriteLine("pressed " + verb + " " + (int)(DateTime.Now - start).TotalSeconds + " " + Directory.Exists("/proc/" + before));
            }
            Pump(1200);
        }

        /// <summary>
        /// Shows the tab that holds the button, then clicks it.
        /// </summary>
        private static void Press(Button button)
        {
            ShowTab(button);
            // A short pump lets the tab switch take effect before the click.
            Pump(100);
            button.PerformClick();
        }

        private static Button ShowTab(Button button)
        {
            // Every TabPage on the way up is selected, so a button in nested tabs becomes visible
            // too; the button is returned so a call can be chained.
            for (Control parent = button.Parent; parent != null; parent = parent.Parent)
            {
                if (parent is TabPage)
                {
                    ((TabControl)parent.Parent).SelectedTab = (TabPage)parent;
                }
            }
            return button;
        }

        /// <summary>
        /// Fills in and saves an Add/Edit Profile dialog, once, after its translation list is
        /// edited when the step has a "translation" (from&gt;to); answers message boxes.
        /// </summary>
        private static void AnswerDialogs(object sender, EventArgs e)
        {
            // the dialog opened last first
            foreach (Form form in Application.OpenForms.Cast<Form>().Reverse().ToList())
            {
                // A form of type MessageBoxForm keeps its text in the private field msgbox_text,
                // read here by reflection.
                if (form.GetType().Name == "MessageBoxForm")
                {
                    Console.WriteLine("box " + form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                    // Mnemonic ampersands are dropped before comparing, so &Yes matches an answer
                    // of Yes; First throws when no button matches.
                    Click(form.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == answer));
                    return;
                }
                if (form is WIMSCacheNameTranslation)
                {
                    // The translation setting splits at '>' into the row's cells, e.g. A>B gives A
                    // and B; removing it makes the next tick save the profile instead of reopening
                    // the translation list.
                    Find<DataGridView>(form, "dgridTranslations").Rows.Add(Setting("translation").Split('>'));
                    settings.Remove("translation");
                    Click(Find<Button>(form, "btnOK"));
                    return;
                }
                AddEditProfile dialog = form as AddEditProfile;
                if (dialog != null && saved.Contains(dialog))
                {
                    // still open after Save: a check failed
                    Click(Find<Button>(dialog, "btnCancel"));
                    return;
                }
                if (dialog != null)
                {
                    // HashSet.Add is true only the first time, so the fields are filled once even
                    // though the dialog stays open across ticks.
                    if (filled.Add(dialog))
                    {
                        FillProfile(dialog);
                    }
                    if (Setting("translation") != null)
                    {
                        Click(ShowTab(Find<Button>(dialog, "btnEditTranslations")));
                        return;
                    }
                    saved.Add(dialog);
                    Click(Find<Button>(dialog, "btnSave"));
                    return;
                }
            }
        }

        /// <summary>
        /// Clicks after the timer's tick has returned, so that a dialog the click opens is
        /// answered by a later tick.
        /// </summary>
        private static void Click(Button button)
        {
            button.BeginInvoke((Action)button.PerformClick);
        }

        private static void FillProfile(AddEditProfile dialog)
        {
            foreach (KeyValuePair<string, string> setting in settings)
            {
                Control control = dialog.Controls.Find(setting.Key, true).FirstOrDefault();
                // Each setting names a control in the dialog; names with no control, such as
                // answer or source.Directory, are skipped here.
                if (control is CheckBox)
                {
                    ((CheckBox)control).Checked = bool.Parse(setting.Value);
                }
                else if (control is ComboBox)
                {
                    ((ComboBox)control).SelectedItem = setting.Value;
                    // Setting SelectedItem from code does not raise SelectionChangeCommitted, so
                    // the dialog's handler of that name is called by reflection with a null
                    // sender.
                    typeof(AddEditProfile).GetMethod(setting.Key + "_SelectionChangeCommitted").Invoke(dialog, new object[] { null, EventArgs.Empty });
                }
                else if (control != null)
                {
                    control.Text = setting.Value;
                }
            }
            // "source." and "target." settings go to the properties of the type's control.
            foreach (string side in new[] { "source", "target" })
            {
                Panel holder = Find<Panel>(dialog, "panel" + char.ToUpper(side[0]) + side.Substring(1));
                foreach (KeyValuePair<string, string> setting in settings.Where(s => s.Key.StartsWith(side + ".")))
                {
                    // The first control in panelSource or panelTarget stands for the chosen type;
                    // e.g. source.Directory=/tmp/in sets its Directory property, converted to the
                    // property's type.
                    Control control = holder.Controls[0];
                    PropertyInfo property = control.GetType().GetProperty(setting.Key.Substring(side.Length + 1));
                    property.SetValue(control, Convert.ChangeType(setting.Value, property.PropertyType));
                }
            }
        }

        private static void PrintState()
        {
            foreach (DataGridViewRow row in Find<DataGridView>(panel, "dgridProfiles").Rows)
            {
                ProfileData data = (ProfileData)row.DataBoundItem;
                // Each profile row's five fields, joined by '|'.
                Console.WriteLine("row " + string.Join("|", data.colEnabled, data.colProfileName, data.colDescription, data.colSourceName, data.colTargetName));
            }
            Console.WriteLine("logging " + string.Join("|", Find<TextBox>(panel, "txtLoggingPath").Text, Find<TextBox>(panel, "txtKeepLogsFor").Text, Find<ComboBox>(panel, "cmbVerbosity").Text));
            Console.WriteLine("service " + string.Join("|", Find<Label>(panel, "lblServiceName").Text, Find<Label>(panel, "lblStatus").Text, Find<Label>(panel, "lblUserFeedback").Text));
            // Marks the end of a step's output for the reader.
            Console.WriteLine("end");
        }
    }
}
