using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MeterView;

namespace MeterView.Tests
{
    /// <summary>
    /// Starts the main window the way Program does, with the setup already answered, and reaches
    /// the private members the tests look at.
    /// </summary>
    internal static class TestApp
    {
        public static frmSingle Start(int totalMeters, string activeMeters = "0", bool debugMode = false)
        {
            // PdcComm is one instance per process; each window gets its own, as at a real start.
            typeof(PdcComm).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The same version as the program's, so that the start does not upgrade (reload) them.
            Properties.Settings.Default.ApplicationVersion = typeof(frmSingle).Assembly.GetName().Version.ToString();
            Properties.Settings.Default.Configured = true;
            Properties.Settings.Default.TotalMeters = totalMeters;
            Properties.Settings.Default.ActiveMeters = activeMeters;
            frmSingle form = null;
            string[] boxes = Answer(() =>
            {
                form = new frmSingle(debugMode);
                form.Show();
                Application.DoEvents();
            });
            if (boxes.Length > 0)
                throw new InvalidOperationException("The start showed: " + string.Join(" | ", boxes));
            return form;
        }

        public static void Select(frmSingle form, int meterId)
        {
            typeof(frmSingle).GetProperty("CurrentMeter", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, meterId);
        }

        public static frmMeterConfig OpenConfig(frmSingle form, int meterId)
        {
            Select(form, meterId);
            var dialog = new frmMeterConfig(form);
            form.Disposed += (s, e) => dialog.Dispose();
            // Shown so that its Load runs; the messages it shows with no meter are answered.
            Answer(() =>
            {
                dialog.Show();
                Application.DoEvents();
            });
            return dialog;
        }

        public static T Get<T>(object target, string name)
        {
            Type type = target.GetType();
            while (type != null)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
                if (field != null)
                    return (T)field.GetValue(target);
                PropertyInfo property = type.GetProperty(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
                if (property != null)
                    return (T)property.GetValue(target);
                type = type.BaseType;
            }
            throw new MissingMemberException(target.GetType().Name, name);
        }

        public static object Call(object target, string name, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length);
            return method.Invoke(target, args);
        }

        /// <summary>
        /// Runs action, answering every message box it opens with its default button (Yes, OK, Retry) and each
        /// file dialog with the next of fileNames (cancelled when none is left); returns the texts
        /// the message boxes showed.
        /// </summary>
        public static string[] Answer(Action action, params string[] fileNames)
        {
            var texts = new List<string>();
            var files = new Queue<string>(fileNames);
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        string type = box.GetType().Name;
                        if (type == "MessageBoxForm")
                        {
                            texts.Add(Get<string>(box, "msgbox_text"));
                            if (box.AcceptButton != null)
                                box.AcceptButton.PerformClick();
                            else
                                box.Close();
                        }
                        else if (type == "DialogForm" && files.Count == 0)
                        {
                            box.Close();
                        }
                        else if (type == "DialogForm")
                        {
                            Label caption = box.Controls.OfType<Label>().First(l => l.Text == "File name:");
                            box.Controls.OfType<ComboBox>().OrderBy(c => Math.Abs(c.Top - caption.Top)).First().Text = files.Dequeue();
                            box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Save" || b.Text.Replace("&", "") == "Open").PerformClick();
                        }
                    }
                };
                timer.Start();
                action();
            }
            return texts.ToArray();
        }
    }
}
