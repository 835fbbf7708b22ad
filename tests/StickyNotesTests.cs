/*
 * NUnit tests that open real Form1 windows and check what StickyNotes writes to disk and to the
 * Run registry value. SetUp empties the config folder and the Run value before each test. TearDown
 * closes every open window. Several tests call it partway through so that openFiles reads notes
 * only from disk. Saved files are checked as a header line "width|height|left|top|red|green|blue"
 * followed by the note's text.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;

namespace StickyNotes.Tests {
    // Needs the Run key of stubs/mono-registry.sh, whose StickyNotes value each test clears; notes go to an emptied temp folder.
    [TestFixture]
    public class StickyNotesTests {
        StickyNotes stickyNotes;

        [SetUp]
        public void SetUp() {
            string config = Path.Combine(Path.GetTempPath(), "StickyNotes.Tests");
            // The folder is deleted and recreated by firstRun, so no notes carry over from an
            // earlier test.
            if (Directory.Exists(config))
                Directory.Delete(config, true);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            // Passing false makes the call succeed even when the value is absent.
            runKey().DeleteValue("StickyNotes", false);
            stickyNotes = new StickyNotes();
            stickyNotes.firstRun();
        }

        [TearDown]
        public void TearDown() {
            // A snapshot is taken because closing a form removes it from OpenForms during the
            // loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                form.Close();
        }

        static RegistryKey runKey() {
            return Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
        }

        static Form1[] notes() {
            // Cast throws if any open form is not a Form1.
            return Application.OpenForms.Cast<Form1>().ToArray();
        }

        Form1 openNote(string text) {
            // Every note opened this way uses the file name "note", 300x200 bounds at (40,50) and
            // the colour 180,220,255, so two of them share a file unless one is renamed.
            Form1 note = new Form1("note", 300, 200, 40, 50, 180, 220, 255, text);
            note.Show();
            return note;
        }

        string firstLine(Form1 note) {
            return File.ReadAllLines(stickyNotes.user_appdata + "\\" + note.file_name)[0];
        }

        static void drag(Control control, int dx, int dy) {
            // The protected handlers are reached through reflection: down at (0,0), then move and
            // up at (dx,dy), so the drag delta is exactly dx,dy.
            foreach (string step in new[] { "OnMouseDown", "OnMouseMove", "OnMouseUp" })
                typeof(Control).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control,
                    new object[] { new MouseEventArgs(MouseButtons.Left, 1, step == "OnMouseDown" ? 0 : dx, step == "OnMouseDown" ? 0 : dy, 0) });
        }

        [Test]
        public void StartRegistersAndOpensOneYellowNoteOnAnEmptyFolder() {
            Assert.IsTrue(Directory.Exists(stickyNotes.user_appdata));
            Assert.AreEqual(Application.ExecutablePath, runKey().GetValue("StickyNotes"));
            stickyNotes.openFiles();
            Form1 note = notes().Single();
            Rectangle screen = Screen.PrimaryScreen.Bounds;
            Assert.AreEqual(new Rectangle(screen.Width / 2 - 175, screen.Height / 2 - 75, 250, 150), note.Bounds);
            // The default note uses the first colour item, 255,255,128.
            Assert.AreEqual(Color.FromArgb(255, 255, 128), note.richTextBox1.BackColor);
        }

        [Test]
        public void ASavedNoteReopensAsItWas() {
            stickyNotes.saveFiles(openNote("first\nsecond\n"));
            TearDown();
            stickyNotes.openFiles();
            Form1 note = notes().Single();
            Assert.AreEqual(new Rectangle(40, 50, 300, 200), note.Bounds);
            Assert.AreEqual(Color.FromArgb(180, 220, 255), note.richTextBox1.BackColor);
            Assert.AreEqual("first\nsecond\n", note.richTextBox1.Text);
        }

        [Test]
        public void ACorruptFileOpensAnEmptyNoteAndTheOthersStillOpen() {
            // "bad" has a non-numeric header and "empty" has no lines. Each opens as an empty
            // note, and the bad note does not keep its file name.
            File.WriteAllText(stickyNotes.user_appdata + "\\bad", "250|150|x\ntext");
            File.WriteAllText(stickyNotes.user_appdata + "\\empty", "");
            stickyNotes.saveFiles(openNote("kept"));
            TearDown();
            stickyNotes.openFiles();
            Form1[] opened = notes().OrderBy(note => note.richTextBox1.Text).ToArray();
            // The saved text "kept" comes back as "kept\n".
            Assert.AreEqual(new[] { "", "", "kept\n" }, opened.Select(note => note.richTextBox1.Text).ToArray());
            Assert.AreEqual("note", opened[2].file_name);
            CollectionAssert.DoesNotContain(opened.Select(note => note.file_name).ToArray(), "bad");
        }

        [Test]
        public void TypingWritesTheFile() {
            Form1 note = openNote("");
            note.richTextBox1.AppendText("hello");
            // One appended word fires TextChanged, which writes the header and the text.
            Assert.AreEqual(new[] { "300|200|40|50|180|220|255", "hello" }, File.ReadAllLines(stickyNotes.user_appdata + "\\note"));
        }

        [Test]
        public void NewNoteOpensBelowInTheSameColour() {
            openNote("").new_note_button.PerformClick();
            Form1 added = notes()[1];
            // The original note sits at (40,50), so the new one opens at (60,70).
            Assert.AreEqual(new Point(60, 70), added.Location);
            Assert.AreEqual(Color.FromArgb(180, 220, 255), added.richTextBox1.BackColor);
        }

        [Test]
        public void DeleteRemovesTheNoteAndTheLastOneTheRunValue() {
            Form1 first = openNote("a");
            // Renaming keeps the second note from sharing the first's "note" file.
            openNote("b").file_name = "other";
            first.close_button.PerformClick();
            Assert.IsFalse(File.Exists(stickyNotes.user_appdata + "\\note"));
            Assert.AreEqual(1, notes().Length);
            Assert.IsNotNull(runKey().GetValue("StickyNotes"));
            notes()[0].close_button.PerformClick();
            Assert.AreEqual(0, notes().Length);
            Assert.IsNull(runKey().GetValue("StickyNotes"));
        }

        [Test]
        public void AColourItemRecoloursAndSaves() {
            Form1 note = openNote("");
            // Index 5 is the sixth colour, 220,190,255. The test expects the form background 10
            // lower on each channel, while the header records the text box colour.
            note.richTextBox1.ContextMenuStrip.Items[5].PerformClick();
            Assert.AreEqual(Color.FromArgb(210, 180, 245), note.BackColor);
            Assert.AreEqual(Color.FromArgb(220, 190, 255), note.richTextBox1.BackColor);
            Assert.AreEqual("300|200|40|50|220|190|255", firstLine(note));
        }

        [Test]
        public void CutThenPasteMovesTheSelection() {
            Form1 note = openNote("ab cd");
            ToolStripItemCollection items = note.richTextBox1.ContextMenuStrip.Items;
            note.richTextBox1.Select(3, 2);
            // Indexes 6 and 8 are Cut and Paste, after the six colours. Cutting "cd" from "ab cd"
            // and pasting it at the start gives "cdab ".
            items[6].PerformClick();
            note.richTextBox1.Select(0, 0);
            items[8].PerformClick();
            // Mono's RichTextBox pastes the clipboard's RTF, which ends the text with a newline.
            Assert.AreEqual("cdab ", note.richTextBox1.Text.TrimEnd('\n'));
        }

        [Test]
        public void DraggingTheStripMovesAndTheGripResizesTheNote() {
            Form1 note = openNote("");
            drag(note, 30, 40);
            // Moving by (30,40) takes (40,50) to (70,90).
            Assert.AreEqual("300|200|70|90|180|220|255", firstLine(note));
            drag(note.label1, 50, 20);
            Assert.AreEqual("350|220|70|90|180|220|255", firstLine(note));
            // The text box starts 24 px down and is anchored on all sides, so at height 220 it is
            // 196 high.
            Assert.AreEqual(new Size(350, 196), note.richTextBox1.Size);
        }
    }
}
