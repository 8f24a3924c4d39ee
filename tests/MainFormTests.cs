/*
 * Drives the main form from xUnit tests, reaching its private controls, settings and background
 * worker through reflection. Each test gets its own form and a random folder under the temp path,
 * which Dispose removes. Conversions call the DoWork handler directly rather than starting the
 * worker. Modal windows are answered by a polling timer that has to be armed before the click that
 * opens them, since that click does not return until the window closes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using pdb2mobiGUI.Properties;
using Xunit;

// Forms made on two test threads at once crash the test host.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace pdb2mobiGUI.Tests
{
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// The path is only named here; tests that need the folder create it themselves.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly MainForm form = new MainForm();

        public MainFormTests()
        {
            // A fresh local app data folder, so Prepare() copies this build's tools.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(root, "data"));
            // Relative paths opened during a test then resolve against the folder holding the test
            // binaries, not wherever the runner started.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }

        public void Dispose()
        {
            form.Dispose();
            // Directory.Delete throws on a missing folder, and tests that write no files never
            // create root.
            if (Directory.Exists(root)) {
                Directory.Delete(root, true);
            }
        }

        T Member<T>(string name)
        {
            // Reads a private instance field of the form by name. A misspelled name makes GetField
            // return null, so the call fails with a NullReferenceException; a wrong T fails with
            // an InvalidCastException.
            return (T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>
        /// Runs the worker's DoWork handler on this thread; its progress reports reach the log box at once.
        /// </summary>
        void RunConversion(string input, string output)
        {
            Settings.Default.InputSelectedPath = input;
            Settings.Default.OutputSelectedPath = output;
            // The handler gets no argument, so the folders reach it only through the two settings
            // just set.
            var e = new DoWorkEventArgs(null);
            typeof(MainForm).GetMethod("backgroundWorker1_DoWork", BindingFlags.Instance | BindingFlags.NonPublic)
              .Invoke(form, new object[] { Member<BackgroundWorker>("backgroundWorker1"), e });
            // Result must stay unset even when single books fail; those failures are checked in
            // the log text instead.
            Assert.Null(e.Result);
        }

        /// <summary>
        /// The next modal window, a dialog or a message box, is handed to answer from inside its own loop.
        /// </summary>
        static void Answer(Action<Form> answer)
        {
            // A Windows Forms timer ticks only while a message loop runs on this thread, so here
            // it fires inside the modal window's own loop. It stops on the first modal form it
            // finds, so answer runs once.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) => {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (dialog != null) {
                    timer.Stop();
                    answer(dialog);
                }
            };
            timer.Start();
        }

        [Fact]
        public void Start_ShowsTheSavedFolders()
        {
            Settings.Default.InputSelectedPath = "/books/in";
            Settings.Default.OutputSelectedPath = "/books/out";
            Settings.Default.Save();
            // Saving and then reloading means the form sees the values as they were stored, not
            // only the in-memory copies.
            Settings.Default.Reload();

            form.Show();

            Assert.Equal("/books/in", Member<TextBox>("txtInputFolder").Text);
            Assert.Equal("/books/out", Member<TextBox>("txtOutputFolder").Text);
        }

        [Fact]
        public void ChoosingAFolder_SavesAndShowsIt()
        {
            Directory.CreateDirectory(root);
            Settings.Default.InputSelectedPath = "";
            form.Show();
            // Presetting the dialog's path makes pressing OK return root without any browsing.
            Member<FolderBrowserDialog>("FolderDialogInput").SelectedPath = root;
            // This has to be armed before the click, because PerformClick blocks until the dialog
            // closes.
            Answer(dialog => dialog.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick());

            Member<Button>("btnInputFolderSelect").PerformClick();

            Assert.Equal(root, Member<TextBox>("txtInputFolder").Text);
            // Reloading drops the in-memory values, so the assertion proves the choice was saved.
            Settings.Default.Reload();
            Assert.Equal(root, Settings.Default.InputSelectedPath);
        }

        [Fact]
        public void Conversion_TurnsEveryTextBookIntoMobiInTheMirroredFolder()
        {
            var input = Path.Combine(root, "in");
            var output = Path.Combine(root, "out");
            Directory.CreateDirectory(Path.Combine(input, "sub"));
            // Czech text that code page 1250 can hold, plus < and &, which must come through as
            // literal characters.
            PDBFileTests.WriteTextBook(Path.Combine(input, "Author_Name-Book_Title.pdb"), "Příliš žluťoučký kůň\núpěl <sic> ďábelské & ódy.\n");
            PDBFileTests.WriteTextBook(Path.Combine(input, "sub", "Tom_&_Jerry.pdb"), "Druhá kniha\n");
            // The type is data instead of TEXt, so this book must fail without stopping the other
            // books or leaving any output.
            PDBFileTests.WritePdb(Path.Combine(input, "bad.pdb"), "data", "UNKN", 1, new byte[4]);
            form.Show();

            RunConversion(input, output);

            foreach (var book in new[] { Path.Combine(output, "Author_Name-Book_Title.pdb"), Path.Combine(output, "sub", "Tom_&_Jerry.pdb") }) {
                Assert.True(File.Exists(book + ".mobi"), book);
                Assert.True(File.Exists(book + ".log"), book);
            }
            // Two books, each with a .mobi and a .log, give 4 files: nothing is written for
            // bad.pdb and no intermediate text is left in the output tree.
            Assert.Equal(4, Directory.GetFiles(output, "*", SearchOption.AllDirectories).Length);
            Assert.Empty(Directory.GetFiles(input, "*.txt", SearchOption.AllDirectories));
            var log = Member<RichTextBox>("txtLog").Text;
            Assert.Contains("Author_Name-Book_Title.pdb ... converted OK", log);
            Assert.Contains("Tom_&_Jerry.pdb ... converted OK", log);
            Assert.Contains("bad.pdb !! failed, error: DB Type is not 'TEXt' but [data]", log);
            // The book, read back as text, keeps what looks like markup.
            var text = Path.Combine(root, "book.txt");
            // ebook-convert picks the output format from the .txt extension, and it must be on the
            // PATH for this test to run.
            using (var reader = Process.Start(new ProcessStartInfo("ebook-convert", string.Format("\"{0}.mobi\" \"{1}\"", Path.Combine(output, "Author_Name-Book_Title.pdb"), text)) { UseShellExecute = false })) {
                reader.WaitForExit();
            }
            Assert.Contains("úpěl <sic> ďábelské & ódy.", File.ReadAllText(text));
        }

        [Fact]
        public void Conversion_StopsOnAMissingFolderAndRecordsAFailingTool()
        {
            Settings.Default.InputSelectedPath = "";
            form.Show();
            string caption = null;
            // Records the message box caption and closes the box so that the click can return.
            Answer(box => { caption = box.Text; box.Close(); });
            Member<Button>("btnStartBatchConversion").PerformClick();
            Assert.Equal("conversion failed", caption);
            // The missing folder is caught before the worker starts.
            Assert.False(Member<BackgroundWorker>("backgroundWorker1").IsBusy);

            // The stand-in for pdb2txt refuses a text database that no reader made.
            var input = Path.Combine(root, "in");
            Directory.CreateDirectory(input);
            // Only the creator differs from the books that convert.
            PDBFileTests.WriteTextBook(Path.Combine(input, "foreign.pdb"), "text\n", "XXXX");
            RunConversion(input, Path.Combine(root, "out"));
            Assert.Contains("foreign.pdb !! failed, error: pdb2txt.exe exited with unknown error code", Member<RichTextBox>("txtLog").Text);
        }
    }
}
