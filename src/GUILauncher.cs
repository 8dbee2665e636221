/*
 * Starts the program in one of three modes chosen by the first command-line argument: the main
 * editor window, a batch converter dialog, or an unattended import that opens a target file,
 * imports a second file into it and writes the target back. Each mode runs on a new STA thread,
 * which Windows Forms dialogs need. Main returns right after starting that thread, and the process
 * lives on as long as the foreground thread runs. Failures set the exit code to 1.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace RenreTor
{
    public class GUILauncher
    {
        /// <summary>
        /// Level handed to the editor window; it stays 3 unless a positive number follows the
        /// leading dash, e.g. "-2" sets 2.
        /// </summary>
        static int level = 3;
        static string tspImport1 = "";
        static string tspImport2 = "";
        [STAThread]
        private static void Main(string[] args)
        {
            try
            {
                if (args.Length == 0)//launch guitop
                {
                    Thread thread = new Thread(start);
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                }
                else//special command
                {
                    string command = args[0];
                    switch (command)
                    {
                        case "-NEMA":
                            Thread thread1 = new Thread(startConverter);
                            thread1.SetApartmentState(ApartmentState.STA);
                            thread1.Start();
                            break;
                        case "-TSPImport":
                            // A missing second or third argument throws here, and the catch below
                            // shows the usage text.
                            tspImport1 = args[1];
                            tspImport2 = args[2];
                            Thread thread2 = new Thread(startImport);
                            thread2.SetApartmentState(ApartmentState.STA);
                            thread2.Start();
                            break;
                        default:
                            int tempLevel = 0;
                            // Non-numeric text such as "-x" leaves tempLevel at 0, so the default
                            // level is kept; any positive number passes, not only 1 to 3.
                            Int32.TryParse(args[0].Remove(0, 1), out tempLevel);//get rid of beginning '-'
                            if (tempLevel > 0) { level = tempLevel; }
                            Thread thread3 = new Thread(start);
                            thread3.SetApartmentState(ApartmentState.STA);
                            thread3.Start();
                            break;
                    }
                }
            }
            catch
            {
                MessageBox.Show("Usage: RenreTor.exe [-1|-2|-3] | -NEMA | -TSPImport target.rbc source.rbc", "RenreTor");
                Environment.ExitCode = 1;
            }
        }

        private static void start()
        {
            try
            {
                RBCGUI gui = new RBCGUI();
                gui.Level = level;
                gui.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " :: " + ex.StackTrace);
                Environment.ExitCode = 1;
            }
        }

        private static void startConverter()
        {
            BatchConvert convert = new BatchConvert();
            convert.ShowDialog();
        }

        private static void startImport()
        {
            try
            {
                RBCGUI gui = new RBCGUI();
                gui.Level = level;
                // The target's folder and name are set before openFile is called, and the final
                // write goes back to that same folder and name.
                gui.PathName = Path.GetDirectoryName(tspImport1);
                gui.FileName = Path.GetFileName(tspImport1);
                if (!gui.openFile()) { throw new IOException(tspImport1 + " could not be opened."); }
                if (!gui.importTSP(tspImport2)) { throw new IOException(tspImport2 + " could not be imported."); }
                gui.WriteFile(gui.PathName, gui.FileName, false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "TSP Import");
                Environment.ExitCode = 1;
            }
        }
    }
}
