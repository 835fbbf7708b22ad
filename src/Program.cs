using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("StickyNotes.Tests")]

namespace StickyNotes {
    static class Program {
        [STAThread]
        static void Main() {
            StickyNotes stickyNotes = new StickyNotes();
            stickyNotes.firstRun();
            stickyNotes.openFiles();
            // No main form: the program ends through checkNotesCount when its last note is closed.
            Application.Run();
        }
    }
}
