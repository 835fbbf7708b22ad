/*
 * Keeps each sticky note as its own file in a StickyNotes folder under the user's application
 * data, and shows each note in a Form1 window. firstRun creates that folder and adds the
 * executable to the per-user Run key. openFiles reads each file: the first line holds seven
 * pipe-separated integers (width, height, left, top, red, green, blue), and the remaining lines
 * are the note text. saveFiles writes the same layout back, storing each BackColor component plus
 * 10, which reverses the minus 10 applied in setColors. checkNotesCount removes the Run entry and
 * exits once one or no forms remain open.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace StickyNotes {
    class StickyNotes {
        public string user_appdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\StickyNotes";
        public void openFiles() {
            string[] files = Directory.GetFiles(user_appdata);
            string[] metaData;
            string text;
            foreach (string file in files) {
                try {
                    text = "";
                    using (StreamReader fp = File.OpenText(file)) {
                        metaData = fp.ReadLine().Split('|');
                        while (!fp.EndOfStream) {
                            text = text + fp.ReadLine() + Environment.NewLine;
                        }
                    }
                    // A missing field or a value that is not an integer throws here, so the catch
                    // below handles it. The file name becomes the note's name, so a later save
                    // writes back to the same file.
                    new Form1(Path.GetFileName(file), int.Parse(metaData[0]), int.Parse(metaData[1]), int.Parse(metaData[2]), int.Parse(metaData[3]), int.Parse(metaData[4]), int.Parse(metaData[5]), int.Parse(metaData[6]), text).Show();
                } catch { // if file corrupted open empty note
                    // Roughly centres a new note; on a 1920-pixel-wide screen, x is 960 - 175 =
                    // 785.
                    createNew((Screen.PrimaryScreen.Bounds.Width / 2) - 175, (Screen.PrimaryScreen.Bounds.Height / 2) - 75, 255, 255, 128);
                }
            }
            // An empty folder still opens one blank note.
            if(files.Length == 0)
                createNew((Screen.PrimaryScreen.Bounds.Width / 2) - 175, (Screen.PrimaryScreen.Bounds.Height / 2) - 75, 255, 255, 128);
        }
        public void saveFiles(Form1 form) {
            // FileMode.Create overwrites any earlier contents of the note's file.
            using (StreamWriter sw = new StreamWriter(new FileStream(user_appdata + "\\" + form.file_name, FileMode.Create))) {
                sw.WriteLine(form.Width + "|" + form.Height + "|" + form.Left + "|" + form.Top + "|" + (form.BackColor.R + 10) + "|" + (form.BackColor.G + 10) + "|" + (form.BackColor.B + 10));
                sw.Write(form.richTextBox1.Text);
                sw.Flush();
            }
        }
        public void createNew(int x, int y, int red, int green, int blue) {
            // The name is the count of 100-nanosecond ticks since the parsed 1970 date.
            new Form1((DateTime.UtcNow.Ticks - DateTime.Parse("01/01/1970 00:00:00").Ticks).ToString(), 250, 150, x, y, red, green, blue, "").Show();
        }
        public void deleteNote(string file) {
            File.Delete(user_appdata + "\\" + file);
        }
        public void setColors(Form1 form, int red, int green, int blue) {
            // Each argument must be 10 to 265 or FromArgb throws; 255,255,128 gives a form colour
            // of 245,245,118.
            form.BackColor = System.Drawing.Color.FromArgb(red - 10, green - 10, blue - 10);
            form.richTextBox1.BackColor = System.Drawing.Color.FromArgb(red, green, blue);
            form.close_button.FlatAppearance.BorderColor = form.BackColor;
            form.new_note_button.FlatAppearance.BorderColor = form.BackColor;
            form.label1.BackColor = form.richTextBox1.BackColor;
        }
        public void checkNotesCount() {
            if (Application.OpenForms.Count <= 1) {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
                key.DeleteValue("StickyNotes", false);
                Application.Exit();
            }
        }
        public void firstRun() {
            if (!Directory.Exists(user_appdata))
                Directory.CreateDirectory(user_appdata);
            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
            // A missing value reads as null, and File.Exists returns false for it, so the entry is
            // written when it is absent or points to no file.
            if (!File.Exists(key.GetValue("StickyNotes") as string))
                key.SetValue("StickyNotes", Application.ExecutablePath);
        }
    }
}
