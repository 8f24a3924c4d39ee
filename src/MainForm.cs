/*
 * Converts every .pdb file under a chosen input folder into a matching folder tree under the
 * output folder. The two folder buttons store the picked paths in application settings, and
 * LoadSettings copies those settings into the read-only text boxes. The start button checks that
 * both folders are set, disables the buttons and runs backgroundWorker1. On the worker thread each
 * file is read by PDBFile and run through pdb2txt.exe. Its text is then wrapped as HTML with an
 * OPF descriptor and the cover_gif resource, run through mobigen.exe, and the temporary files are
 * removed, leaving a per-file log; ProgressChanged and RunWorkerCompleted report the results on
 * the UI thread.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace pdb2mobiGUI
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Log of the file being converted. DoWork points it at each PDBFile's Log before starting
        /// a tool, so proc_DataReceived adds tool output to that file's log; it is also the lock
        /// object.
        /// </summary>
        private StringBuilder currentConsoleOutput;

        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The path goes into settings first because LoadSettings reads only from settings; Save
        /// then keeps it for later runs.
        /// </summary>
        private void btnInputFolderSelect_Click(object sender, EventArgs e) {
          if (FolderDialogInput.ShowDialog() == DialogResult.OK) {
            Properties.Settings.Default.InputSelectedPath = FolderDialogInput.SelectedPath;
            LoadSettings();
            Properties.Settings.Default.Save();
          }
        }

        private void btnOutputFolderSelect_Click(object sender, EventArgs e) {
          if (FolderDialogOutput.ShowDialog() == DialogResult.OK) {
            Properties.Settings.Default.OutputSelectedPath = FolderDialogOutput.SelectedPath;
            LoadSettings();
            Properties.Settings.Default.Save();
          }
        }

        /// <summary>
        /// Shows the folders saved by an earlier run.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e) {
          LoadSettings();
        }

        private void LoadSettings() {
          txtOutputFolder.Text = Properties.Settings.Default.OutputSelectedPath;
          txtInputFolder.Text = Properties.Settings.Default.InputSelectedPath;
        }

        /// <summary>
        /// Returns silently while a batch runs, because RunWorkerAsync throws when the worker is
        /// busy.
        /// </summary>
        private void btnStartBatchConversion_Click(object sender, EventArgs e) {
          if (backgroundWorker1.IsBusy) {
            return;
          }
          // The text boxes are checked, but DoWork reads the settings; the two agree because the
          // boxes are filled only from settings.
          if (string.IsNullOrEmpty(txtInputFolder.Text) || string.IsNullOrEmpty(txtOutputFolder.Text)) {
            MessageBox.Show(this, "Please specify input and output folder!", "conversion failed");
            return;
          }
          progressBar1.Value = 0;
          txtLog.BackColor = Color.FromKnownColor(KnownColor.Info);
          txtLog.ForeColor = Color.FromKnownColor(KnownColor.InfoText);
          txtLog.Text = "";
          backgroundWorker1.RunWorkerAsync();
          // The buttons stay disabled until RunWorkerCompleted, so the folders cannot change
          // during a batch.
          SetFormState(false);
        }

        private void SetFormState(bool enabled) {
          btnInputFolderSelect.Enabled = enabled;
          btnStartBatchConversion.Enabled = enabled;
          btnOutputFolderSelect.Enabled = enabled;
        }

        /// <summary>
        /// Runs on the worker thread and touches no controls. Any exception ends the whole batch
        /// and is stored in e.Result instead of being rethrown.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e) {
          try {
            var bgWorker = (BackgroundWorker)sender;
            var toolsFolder = Prepare();
            var input = Properties.Settings.Default.InputSelectedPath;
            // The trailing directory separator makes Replace swap whole folder prefixes. For
            // example, on Windows "C:\in\" to "D:\out\" maps "C:\in\a\b.pdb" to "D:\out\a\b.pdb".
            if (input[input.Length - 1] != Path.DirectorySeparatorChar) {
              input += Path.DirectorySeparatorChar;
            }
            var output = Properties.Settings.Default.OutputSelectedPath;
            if (output[output.Length - 1] != Path.DirectorySeparatorChar) {
              output += Path.DirectorySeparatorChar;
            }
            // Collected into an array first so the file count is known for the percentage.
            var inFiles = Directory.EnumerateFiles(input, "*.pdb", SearchOption.AllDirectories).ToArray();
            var fileCount = inFiles.Length;
            var processed = 0;
            foreach (var fin in inFiles) {
              if (bgWorker.CancellationPending) {
                break;
              }
              var pdbFile = new PDBFile();
              // A file that Read rejects is skipped but still reported below, so it still gets a
              // log line.
              if (pdbFile.Read(fin, false)) {
                var fout = fin.Replace(input, output);
                var outFolder = Path.GetDirectoryName(fout);
                if (!Directory.Exists(outFolder)) {
                  Directory.CreateDirectory(outFolder);
                }
                // The text is expected next to the input file, not in the output tree, and is
                // deleted afterwards.
                var fout_txt = fin + ".txt";
                var fout_opf = fout + ".opf";
                var fout_html = fout + ".html";
                var fout_gif = fout + ".gif";
                var fout_log = fout + ".log";
                // Splits at the first dash: "Author_Name-Book_Title.pdb" gives author "Author
                // Name" and title "Book Title"; a name with no dash uses the whole name as author
                // and "unknown" as title.
                var metadata = Path.GetFileNameWithoutExtension(fout).Replace('_', ' ');
                var author = (metadata.Contains('-') ? metadata.Substring(0, metadata.IndexOf('-')) : metadata).Trim();
                var title = (metadata.Contains('-') ? metadata.Substring(metadata.IndexOf('-') + 1) : "unknown").Trim();

                try {
                  // Must be set before StartProcess, because output lines arrive as soon as the
                  // tool starts.
                  currentConsoleOutput = pdbFile.Log;
                  var exit = StartProcess(bgWorker, fin, pdbFile, Path.Combine(toolsFolder, "pdb2txt.exe"), string.Format("-utf8 \"{0}\"", fin));
                  // A nonzero pdb2txt exit skips the HTML, OPF and mobigen steps; StartProcess has
                  // already put the error on pdbFile.
                  if (exit == 0) {
                    using (var sw = File.CreateText(fout_html)) {
                      sw.WriteLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\">");
                      sw.WriteLine("<html>");
                      sw.WriteLine("<head>");
                      sw.WriteLine("<title>{0}</title>", WebUtility.HtmlEncode(metadata));
                      sw.WriteLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\" />");
                      sw.WriteLine("</head>");
                      sw.WriteLine("<body>");
                      // Each line becomes one HTML-encoded paragraph, so markup characters in the
                      // text stay literal.
                      var lines = File.ReadAllLines(fout_txt, Encoding.UTF8);
                      foreach (var line in lines) {
                        sw.WriteLine("<p>{0}</p>", WebUtility.HtmlEncode(line));
                      }
                      sw.WriteLine("</body>");
                    }
                    // The argument order must match placeholders {0} to {5} in the mobigen
                    // template resource. The template is XML, so the values are escaped.
                    File.WriteAllText(
                      fout_opf,
                      string.Format(Encoding.UTF8.GetString(Properties.Resources.mobigen), WebUtility.HtmlEncode(author), "cs", Guid.NewGuid(),
                        WebUtility.HtmlEncode(title), WebUtility.HtmlEncode(fout_html), WebUtility.HtmlEncode(fout_gif)),
                      Encoding.UTF8);
                    File.WriteAllBytes(fout_gif, Properties.Resources.cover_gif);
                    exit = StartProcess(bgWorker, fin, pdbFile, Path.Combine(toolsFolder, "mobigen.exe"), string.Format("-unicode \"{0}\"", fout_opf));
                  }
                }
                finally {
                  // File.Delete ignores missing files, so this cleanup also works when an earlier
                  // step failed. The log is written in every case.
                  File.Delete(fout_txt);
                  File.Delete(fout_opf);
                  File.Delete(fout_html);
                  File.Delete(fout_gif);
                  File.WriteAllText(fout_log, pdbFile.Log.ToString(), Encoding.UTF8);
                }
              }
              // The post-increment reports the count before this file: with 4 files the values are
              // 0, 25, 50 and 75. With no files the loop never runs, so there is no division by
              // zero.
              bgWorker.ReportProgress(processed++ * 100 / fileCount, pdbFile);
            }
          }
          catch (Exception exc) {
            e.Result = exc;
          }
        }

        /// <summary>
        /// Runs a tool with no window and both output streams sent to proc_DataReceived. It returns
        /// the exit code and puts a nonzero code on pdbFile.Error.
        /// </summary>
        private int StartProcess(BackgroundWorker bgWorker, string fin, PDBFile pdbFile, string exeName, string arguments) {
          using (var proc = new Process()) {
            proc.StartInfo.FileName = exeName;
            proc.StartInfo.Arguments = arguments;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.RedirectStandardError = true;
            proc.StartInfo.UseShellExecute = false;
            proc.EnableRaisingEvents = true;
            proc.StartInfo.CreateNoWindow = true;
            proc.ErrorDataReceived += proc_DataReceived;
            proc.OutputDataReceived += proc_DataReceived;
            
            proc.Start();
            // Asynchronous reading must start after Start and before waiting, or a full pipe could
            // block the tool.
            proc.BeginErrorReadLine();
            proc.BeginOutputReadLine();
            // Waits in 500 ms slices so a cancellation request is seen within half a second; a
            // tool still running after that is killed.
            while (!bgWorker.CancellationPending) {
              if (proc.WaitForExit(500)) {
                break;
              }
            }
            if (!proc.HasExited) {
              proc.Kill();
            }
            // Waiting after Kill makes ExitCode readable. Only a wait without a timeout also waits
            // for the asynchronous reads to finish, so the last lines reach this file's log.
            proc.WaitForExit();
            if (proc.ExitCode != 0) {
              pdbFile.Error = new InvalidOperationException(string.Format("{0} exited with unknown error code {1}", Path.GetFileName(exeName), proc.ExitCode));
            }
            return proc.ExitCode;
          }
        }

        /// <summary>
        /// Copies each file from the support_apps folder, relative to the current directory, into a
        /// tools folder under local application data. Files already there are not overwritten.
        /// Returns the tools folder path.
        /// </summary>
        private string Prepare() {
          var localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
          var toolsFolder = Path.Combine(localAppData, "pdb2mobi", "support_apps");
          if (!Directory.Exists(toolsFolder)) {
            Directory.CreateDirectory(toolsFolder);
          }
          var resources = Directory.EnumerateFiles("support_apps", "*.*");
          foreach (var resource in resources) {
            var file = Path.Combine(toolsFolder, Path.GetFileName(resource));
            if (!File.Exists(file)) {
              File.Copy(resource, file, false);
            }
          }
          return toolsFolder;
        }

        /// <summary>
        /// Runs on the UI thread. UserState is the PDBFile that DoWork passed to ReportProgress.
        /// </summary>
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e) {
          var pdbFile = (PDBFile)e.UserState;
          progressBar1.Value = e.ProgressPercentage;
          txtLog.SelectionBackColor = pdbFile.Error != null ? Color.Red : Color.White;
          // The start position is kept so that a failure line can be selected again and colored.
          var start = txtLog.TextLength;
          txtLog.AppendText(string.Format("{0} ", pdbFile.originalFileName));
          if (pdbFile.Error != null) {
            txtLog.AppendText(string.Format("!! failed, error: {0}\r\n\r\n", pdbFile.Error.Message));
            var end = txtLog.TextLength;
            txtLog.Select(start, end - start);
            txtLog.SelectionColor = Color.Yellow;
            txtLog.SelectionBackColor = Color.Red;
            // Collapses the selection after coloring the failed entry.
            txtLog.SelectionLength = 0;
          } else {
            txtLog.AppendText("... converted OK\r\n\r\n");
          }
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
          SetFormState(true);
          // DoWork catches its own exceptions into e.Result, so that is checked first; e.Error
          // covers anything else.
          var exc = e.Result as Exception ?? e.Error;
          if (exc != null) {
            MessageBox.Show(this, exc.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
          } else {
            MessageBox.Show(this, "Completed!");
          }
        }

        /// <summary>
        /// Called on thread-pool threads for both stdout and stderr, at the same time, so appends
        /// are locked. At end of stream e.Data is null, which appends only a newline.
        /// </summary>
        public void proc_DataReceived(object sender, DataReceivedEventArgs e) {
          lock (currentConsoleOutput) {
            currentConsoleOutput.AppendLine(e.Data);
          }
        }
    }
}
