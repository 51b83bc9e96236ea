/*
 * Keeps a set of FormMain windows open and carries their settings from one run to the next. At
 * load it reads a list of Instance records from the XML file and opens one window per record, or
 * one blank window when the file is absent or holds an empty list. The button adds more blank
 * windows. Every open window sits in a shared list that its own FormClosed handler prunes, so at
 * program close the list holds just the windows still open. Their settings are written back to the
 * file before they are closed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace dummyReader
{
    /// <summary>
    /// The program's main window. It opens one FormMain for each saved instance (one new instance
    /// when none is saved), opens more with New Instance, and on exit saves every instance still
    /// open. An instance window closed by its user is deleted and so is not saved.
    /// </summary>
    public class FormInstances : Form
    {
        /// <summary>
        /// Full path of the XML file that is read at load and overwritten at close.
        /// </summary>
        private readonly string instancesFile;
        private readonly List<FormMain> instances = new List<FormMain>();
        /// <summary>
        /// One serializer for List&lt;Instance&gt; is used for both reading and writing, so the
        /// file that is saved is the file that is restored.
        /// </summary>
        private readonly XmlSerializer serializer = new XmlSerializer(typeof(List<Instance>));
        private readonly Button buttonNewInstance;

        public FormInstances(string instancesFile)
        {
            this.instancesFile = instancesFile;

            buttonNewInstance = new Button();
            buttonNewInstance.Location = new Point(12, 12);
            buttonNewInstance.Size = new Size(160, 40);
            buttonNewInstance.Text = "New Instance";
            buttonNewInstance.Click += new EventHandler(buttonNewInstance_Click);

            ClientSize = new Size(184, 64);
            Controls.Add(buttonNewInstance);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.Manual;
            Location = new Point(620, 0);
            Text = "Schedule Reader";
            Load += new EventHandler(FormInstances_Load);
            FormClosing += new FormClosingEventHandler(FormInstances_FormClosing);
        }

        private void FormInstances_Load(object sender, EventArgs e)
        {
            List<Instance> saved = new List<Instance>();
            if (File.Exists(instancesFile))
            {
                using (FileStream stream = File.OpenRead(instancesFile))
                {
                    // A file with no items gives an empty list, which falls through to the
                    // blank-window case below.
                    saved = (List<Instance>)serializer.Deserialize(stream);
                }
            }

            foreach (Instance instance in saved)
            {
                OpenInstance(instance);
            }
            if (saved.Count == 0)
            {
                OpenInstance(null);
            }
        }

        private void buttonNewInstance_Click(object sender, EventArgs e)
        {
            OpenInstance(null);
        }

        /// <summary>Settings are applied before Show, so that FormMain_Load shows them.</summary>
        private void OpenInstance(Instance instance)
        {
            FormMain form = new FormMain();
            if (instance != null)
            {
                form.Settings(instance);
            }
            // Windows cascade by 30 pixels per window currently in the list: with two open, the
            // next one appears at (60, 60). Closed windows leave the list, so a new window can
            // land on the offset of one still open.
            form.Location = new Point(30 * instances.Count, 30 * instances.Count);
            // The handler captures this window, so closing it, whether by its user or by the loop
            // at exit, drops it from the list and keeps it out of the next save.
            form.FormClosed += (sender, e) => instances.Remove(form);
            instances.Add(form);
            form.Show();
        }

        private void FormInstances_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Set before the windows below are closed, so that their closing sees the exit.
            Globals.exit = true;

            // Settings are gathered before any window closes, because each close removes that
            // window from the list. With none open an empty list is saved, and the next run then
            // opens one blank window.
            List<Instance> open = instances.ConvertAll(form => form.GetInstance());
            using (FileStream stream = File.Create(instancesFile))
            {
                serializer.Serialize(stream, open);
            }

            // Iterates a copy, since each Close raises FormClosed, which removes the window from
            // the list being walked.
            foreach (FormMain form in instances.ToArray())
            {
                form.Close();
            }
        }
    }
}
