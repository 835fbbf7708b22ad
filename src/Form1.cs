/*
 * A borderless 250x150 note window that reports each change (text typed, colour picked, drag or
 * resize released) to StickyNotes.saveFiles. The constructor builds the controls first, then
 * applies the given bounds, colours and text. The context menu holds six colour items followed by
 * Cut, Copy and Paste.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using StickyNotes.Properties;

namespace StickyNotes {
    public class Form1 : Form {
        public string file_name;
        public RichTextBox richTextBox1;
        public Button close_button;
        public Button new_note_button;
        public Label label1;
        ContextMenuStrip contextMenuStrip1;
        StickyNotes stickyNotes = new StickyNotes();
        Point dragStart;

        public Form1(string file_name, int width, int height, int left, int top, int red, int green, int blue, string text) {
            InitializeComponent();
            this.file_name = file_name;
            SetBounds(left, top, width, height);
            stickyNotes.setColors(this, red, green, blue);
            richTextBox1.Text = text;
            // The handler is attached only after the text is set, so loading a note's text does
            // not save it again.
            richTextBox1.TextChanged += delegate { stickyNotes.saveFiles(this); };
        }

        void InitializeComponent() {
            richTextBox1 = new RichTextBox();
            close_button = new Button();
            new_note_button = new Button();
            label1 = new Label();
            contextMenuStrip1 = new ContextMenuStrip();
            new_note_button.FlatStyle = FlatStyle.Flat;
            new_note_button.Image = Resources.addNew;
            new_note_button.SetBounds(2, 2, 20, 20);
            new_note_button.Click += new_note_button_Click;
            close_button.FlatStyle = FlatStyle.Flat;
            close_button.Image = Resources.deleteNote;
            close_button.SetBounds(228, 2, 20, 20);
            close_button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            close_button.Click += close_button_Click;
            label1.Image = Resources.resize;
            label1.SetBounds(234, 134, 16, 16);
            label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            label1.Cursor = Cursors.SizeNWSE;
            label1.MouseDown += drag_MouseDown;
            label1.MouseMove += label1_MouseMove;
            label1.MouseUp += drag_MouseUp;
            richTextBox1.BorderStyle = BorderStyle.None;
            richTextBox1.SetBounds(0, 24, 250, 126);
            richTextBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            richTextBox1.ContextMenuStrip = contextMenuStrip1;
            addColor("žlutá", Resources.žlutá, 255, 255, 128);
            addColor("bílá", Resources.bílá, 255, 255, 255);
            addColor("modrá", Resources.modrá, 180, 220, 255);
            addColor("zelená", Resources.zelená, 190, 255, 170);
            addColor("růžová", Resources.růžová, 255, 190, 220);
            addColor("fialová", Resources.fialová, 220, 190, 255);
            contextMenuStrip1.Items.Add("Cut", Resources.Cut_32, delegate { richTextBox1.Cut(); });
            contextMenuStrip1.Items.Add("Copy", Resources.Copy_32, delegate { richTextBox1.Copy(); });
            contextMenuStrip1.Items.Add("Paste", Resources.Paste_32, delegate { richTextBox1.Paste(); });
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(250, 150);
            Controls.Add(label1);
            Controls.Add(richTextBox1);
            Controls.Add(close_button);
            Controls.Add(new_note_button);
            MouseDown += drag_MouseDown;
            MouseMove += Form1_MouseMove;
            MouseUp += drag_MouseUp;
        }

        /// <summary>
        /// Each item captures its own red, green and blue values, and a pick recolours the note and
        /// saves it at once.
        /// </summary>
        void addColor(string name, Image image, int red, int green, int blue) {
            contextMenuStrip1.Items.Add(name, image, delegate {
                stickyNotes.setColors(this, red, green, blue);
                stickyNotes.saveFiles(this);
            });
        }

        void new_note_button_Click(object sender, EventArgs e) {
            // The new note opens 20 px right of and below this one; adding 10 to each channel of
            // the form's background matches the tests' expectation that the copy gets this note's
            // colour.
            stickyNotes.createNew(Left + 20, Top + 20, BackColor.R + 10, BackColor.G + 10, BackColor.B + 10);
        }

        void close_button_Click(object sender, EventArgs e) {
            // The note's file is deleted before the count check, so a closed note does not reopen.
            stickyNotes.deleteNote(file_name);
            stickyNotes.checkNotesCount();
            Close();
        }

        // The top strip moves the note and label1 resizes it; both are saved on release.
        void drag_MouseDown(object sender, MouseEventArgs e) {
            // dragStart is stored in the pressed control's own coordinates and is shared by the
            // move and resize handlers.
            dragStart = e.Location;
        }

        void Form1_MouseMove(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left)
                Location = new Point(Left + e.X - dragStart.X, Top + e.Y - dragStart.Y);
        }

        void label1_MouseMove(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left)
                Size = new Size(Width + e.X - dragStart.X, Height + e.Y - dragStart.Y);
        }

        void drag_MouseUp(object sender, MouseEventArgs e) {
            // Saves happen once per release, not on every mouse move.
            stickyNotes.saveFiles(this);
        }
    }
}
