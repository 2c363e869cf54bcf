/*
 * Exercises the VID/PID list window end to end: each test shows a USBVPFrm, drives its text boxes,
 * list box and buttons by control name, and checks both the list box and the XML file read back
 * with XmlRW. The constructor works out the list file path the form is expected to use and deletes
 * it, so every test starts with no file. Start must run first, since it shows the form and pumps
 * its pending messages; Add, Click, Listed and Saved then act on that shown form.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace VidPid.Tests
{
    /// <summary>
    /// Drives the window as a user would, on a display; the list lives in a fresh application-data
    /// folder for each test, or beside the executable where IsHighSystemVersion() is false.
    /// </summary>
    public class USBVPFrmTests : IDisposable
    {
        /// <summary>
        /// A unique temporary config root for each test, since xUnit builds a new class instance
        /// per test; Dispose deletes it with everything under it.
        /// </summary>
        private readonly string config = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string listFile;
        /// <summary>
        /// Start replaces this when a test's Save has already disposed it.
        /// </summary>
        private USBVPFrm form;

        public USBVPFrmTests()
        {
            // Set before the form is built so that, on the high-version path, the list lands under
            // config, where listFile below expects it.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            // The build lays the folder USBVP beside the executable; here the test host is the executable.
            string folder = Path.Combine(Application.StartupPath, "USBVP");
            Directory.CreateDirectory(folder);
            form = new USBVPFrm();
            // Mirrors the two locations the form can use, so the tests read and delete the same
            // file the form writes.
            listFile = form.IsHighSystemVersion() ? Path.Combine(config, "SellaVex", "USBVP", "USBVP.xml") : Path.Combine(folder, "USBVP.xml");
            // Deleting the file here makes Start find none, so the defaults test can see them
            // written.
            File.Delete(listFile);
        }

        public void Dispose()
        {
            form.Dispose();
            // The path beside the executable lies outside config, so the recursive delete below
            // would not remove it.
            File.Delete(listFile);
            if (Directory.Exists(config))
            {
                Directory.Delete(config, true);
            }
        }

        private string[] Start()
        {
            // Save closes and disposes the form, so a second Start in the same test needs a new
            // one.
            if (form.IsDisposed)
            {
                form = new USBVPFrm();
            }
            form.Show();
            // Runs the form's load work and first paint before the list box is read.
            Application.DoEvents();
            return Listed();
        }

        private string[] Listed()
        {
            return ((ListBox)form.Controls["listBoxList"]).Items.Cast<string>().ToArray();
        }

        private void Click(string button)
        {
            ((Button)form.Controls[button]).PerformClick();
        }

        private void Add(string vid, string pid)
        {
            form.Controls["textBoxVid"].Text = vid;
            form.Controls["textBoxPid"].Text = pid;
            Click("buttonOK");
        }

        private string[] Saved()
        {
            return new XmlRW().GetUSBVP(listFile).Cast<string>().ToArray();
        }

        [Fact]
        public void StartWritesAndListsTheDefaultsWhenNoFileExists()
        {
            // SetUSBVP returns the built-in list: 60 entries, from 1a81:1004 to 046a:c090.
            string[] defaults = form.SetUSBVP().Cast<string>().ToArray();

            Assert.Equal(defaults, Start());
            Assert.Equal(60, defaults.Length);
            Assert.Equal("1a81:1004", defaults[0]);
            Assert.Equal("046a:c090", defaults[59]);
            // The defaults were also written to the missing file.
            Assert.Equal(defaults, Saved());
        }

        [Fact]
        public void AddAppendsVidColonPidInTheCaseTyped()
        {
            int count = Start().Length;

            // The upper-case VID and the lower-case PID are kept exactly as typed.
            Add("04D9", "a001");

            Assert.Equal(count + 1, Listed().Length);
            Assert.Equal("04D9:a001", Listed().Last());
        }

        [Theory]
        [InlineData("04d", "a001", "value must four digit example:04d9")]
        [InlineData("04d9", "a0g1", "value is not a valid integer value")]
        [InlineData("0x12", "a001", "value is not a valid integer value")]
        public void AddRefusesWithItsMessageAndLeavesTheList(string vid, string pid, string message)
        {
            string[] before = Start();
            string shown = null;
            // Add blocks inside a modal message box; this UI-thread timer keeps ticking in that
            // box's loop, records its title and text, then closes it so Add can return.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // While Add is blocked, the message box is taken to be the only open form besides
                // the window under test.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(open => open != form);
                if (box != null)
                {
                    timer.Stop();
                    // Mono's message box paints its text itself; this field holds it.
                    shown = box.Text + ": " + box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                    box.Close();
                }
            };
            timer.Start();

            Add(vid, pid);
            timer.Dispose();

            Assert.Equal("Error: " + message, shown);
            Assert.Equal(before, Listed());
        }

        [Fact]
        public void DeleteRemovesOnlyTheSelectedEntry()
        {
            string[] before = Start();
            // Nothing is selected yet, so this Delete leaves the list unchanged.
            Click("buttonDelete");
            Assert.Equal(before, Listed());

            ((ListBox)form.Controls["listBoxList"]).SelectedIndex = 1;
            Click("buttonDelete");

            Assert.Equal(before.Where((entry, i) => i != 1), Listed());
        }

        [Fact]
        public void SaveRewritesTheFileInDisplayOrderClosesAndIsShownOnTheNextStart()
        {
            Start();
            Add("04d9", "a001");
            ((ListBox)form.Controls["listBoxList"]).SelectedIndex = 0;
            Click("buttonDelete");
            string[] shown = Listed();

            // Save writes the list in its displayed order and then closes the form.
            Click("buttonSave");

            Assert.True(form.IsDisposed);
            Assert.Equal(shown, Saved());
            byte[] file = File.ReadAllBytes(listFile);
            Assert.Equal(shown, Start());
            // The bytes are unchanged, so the second Start read the existing file without
            // rewriting it.
            Assert.Equal(file, File.ReadAllBytes(listFile));
        }

        [Fact]
        public void ClosingWithoutSaveLeavesTheFile()
        {
            Start();
            byte[] file = File.ReadAllBytes(listFile);
            Add("04d9", "a001");

            // Closing without Save must not write the added entry to disk.
            form.Close();

            Assert.Equal(file, File.ReadAllBytes(listFile));
        }
    }
}
