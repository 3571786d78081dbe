/*
 * Hooks Startup before loading the XAML, and on startup sets a new Simon as the root visual.
 */
using System.Windows;

namespace Simon
{
    public partial class App : Application
    {
        public App()
        {
            this.Startup += this.Application_Startup;
            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Show the game board
            this.RootVisual = new Simon();
        }
    }
}
