using System;
using System.Windows.Forms;
using Garlavia.WIMS.Interfaces.Dispatcher.Config;

namespace GarlaviaWIMSDispatcherConfigPanel
{
    /// <summary>
    /// Starts the configuration panel.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new ConfigurationPanel());
        }
    }
}
