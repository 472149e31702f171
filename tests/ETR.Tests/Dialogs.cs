using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace ETR.Tests
{
    /// <summary>
    /// Answers the message boxes that the code opens while a test step runs, so no test waits on
    /// a person, and gives back their texts. Under Mono, after the code calls Application.Exit outside
    /// a message loop, boxes return at once unseen; each step ends by showing boxes of its own
    /// until one is seen, so the next step starts clean.
    /// </summary>
    static class Dialogs
    {
        const string EndOfStep = "end of step";

        public static List<string> Answer(string button, Action step)
        {
            List<string> texts = new List<string>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    texts.Add((string)Field(box, "msgbox_text"));
                    Button[] buttons = (Button[])Field(box, "buttons");
                    (buttons.FirstOrDefault(b => b != null && b.Text.Replace("&", "") == button) ?? buttons.First(b => b != null)).PerformClick();
                }
            };
            timer.Start();
            try { step(); }
            finally
            {
                for (int i = 0; i < 10 && !texts.Contains(EndOfStep); i++) MessageBox.Show(EndOfStep);
                timer.Dispose();
            }
            texts.Remove(EndOfStep);
            return texts;
        }

        public static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }
    }
}
