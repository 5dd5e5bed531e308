/*
 * Checks the notes screens. Note writes a note file and sets its write time, which decides list
 * order. OpenNotes reaches the list from Home's drawer. The tests cover listing, adding with the
 * lowest free file number, editing a note in place, and opening notes from the home-screen widget.
 */
using System;
using System.IO;
using MyPath.Class;
using Xunit;

namespace MyPath.Tests
{
    public class NotesTests : AppTest
    {
        void Note(string file, string text, DateTime written)
        {
            File.WriteAllText(Path.Combine(Data, file), text);
            // The list is sorted by this time, newest first.
            File.SetLastWriteTime(Path.Combine(Data, file), written);
        }

        string OpenNotes()
        {
            Save("personalinfo.fentefen", new PersonalInfoClass { name = "Ann", mail = "ann@example.org", notifyTutorial = true });
            Phone.Start();
            Phone.Do("tap nav");
            return Phone.Do("tap notebook_btn");
        }

        [Fact]
        public void DrawerShowsNotesNewestFirstAndBackGoesHomeWithNoNoteAsPath()
        {
            Note("note1.fentefen", "older", DateTime.Now.AddDays(-1));
            Note("note2.fentefen", "newer", DateTime.Now);
            string notes = OpenNotes();
            Assert.StartsWith("[Notes_Activity]", notes);
            Assert.Contains("noteText#1 TextView \"newer\"", notes);
            Assert.Contains("noteText#2 TextView \"older\"", notes);

            // Back goes to Home, and the note file is not counted as a path.
            string home = Phone.Do("back");
            Assert.StartsWith("[Home_Activity]", home);
            Assert.Contains("You have no path yet", home);
        }

        [Fact]
        public void NewNoteRefusesEmptyTextAndTakesLowestFreeNumber()
        {
            // note2 exists and note1 is free, so a new note must take note1.
            Note("note2.fentefen", "kept", DateTime.Now.AddDays(-1));
            OpenNotes();
            Phone.Do("tap btnAddNote");
            // An empty note raises a toast and stays in the editor without writing a file.
            Assert.Contains("toast: Please write your note\n[NoteEditor_Activity]", Phone.Do("tap btnSaveNote"));
            Assert.False(File.Exists(Path.Combine(Data, "note1.fentefen")));

            Phone.Do("type txtNote buy milk");
            string notes = Phone.Do("tap btnSaveNote");
            Assert.Equal("buy milk", File.ReadAllText(Path.Combine(Data, "note1.fentefen")));
            Assert.Equal("kept", File.ReadAllText(Path.Combine(Data, "note2.fentefen")));
            Assert.StartsWith("[Notes_Activity]", notes);
            Assert.Contains("noteText#1 TextView \"buy milk\"", notes);
        }

        [Fact]
        public void TappedNoteOpensWithItsTextAndSavesToTheSameFile()
        {
            Note("note1.fentefen", "old text", DateTime.Now);
            OpenNotes();
            Assert.Contains("txtNote EditText \"old text\"", Phone.Do("tap noteItem"));

            Phone.Do("type txtNote new text");
            Assert.Contains("noteText TextView \"new text\"", Phone.Do("tap btnSaveNote"));
            Assert.Equal("new text", File.ReadAllText(Path.Combine(Data, "note1.fentefen")));
            // Editing rewrites the same file: the folder still holds only the profile and that one
            // note.
            Assert.Equal(2, Directory.GetFiles(Data).Length);
        }

        [Fact]
        public void WidgetOpensMyNotesAndNewNote()
        {
            Save("personalinfo.fentefen", new PersonalInfoClass { name = "Ann", mail = "ann@example.org", notifyTutorial = true });
            // The widget works without the app having been started.
            Phone.Do("add-widget Create_Note_Widget");
            string notes = Phone.Do("wtap 1 mynotes");
            Assert.StartsWith("[Notes_Activity]", notes);
            // No note files exist, so the list is empty.
            Assert.DoesNotContain("noteItem", notes);
            Phone.Do("back");
            // Two backs from widget-opened notes reach the launcher.
            Assert.StartsWith("[home screen]", Phone.Do("back"));

            // From the widget the editor opens empty, showing only its hint.
            Assert.Contains("txtNote EditText (Write your note)", Phone.Do("wtap 1 addnew"));
            Phone.Do("type txtNote from widget");
            Assert.Contains("noteText TextView \"from widget\"", Phone.Do("tap btnSaveNote"));
            Assert.Equal("from widget", File.ReadAllText(Path.Combine(Data, "note1.fentefen")));
        }
    }
}
