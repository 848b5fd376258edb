/*
 * Prism's Unity bootstrapper: when Run is called on it, Prism calls these overrides in turn,
 * filling the module catalog with five modules, creating the Shell view as root, then showing the
 * Window that hosts it as the application's main window.
 */
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.UnityExtensions;
using MotionLab.Views;
using Telerik.Windows.Controls;

namespace MotionLab
{
    class Bootstrapper : UnityBootstrapper
    {
        protected override DependencyObject CreateShell()
        {
            return new Shell();
        }

        protected override void InitializeShell()
        {
            base.InitializeShell();
            // The shell must already sit inside a Window here; the lookup walks up from the shell
            // to find it.
            Application.Current.MainWindow = this.Shell.ParentOfType<Window>();
            Application.Current.MainWindow.ShowInTaskbar = true;
            Application.Current.MainWindow.Show();
        }

        protected override void ConfigureModuleCatalog()
        {
            base.ConfigureModuleCatalog();
            // The cast relies on the base class having created a plain ModuleCatalog.
            ModuleCatalog moduleCatalog = (ModuleCatalog)this.ModuleCatalog;
            moduleCatalog.AddModule(typeof(MCManager.MCManagerModule));
            moduleCatalog.AddModule(typeof(NavigationManager.NavigationManagerModule));
            moduleCatalog.AddModule(typeof(MCSettings.MCSettingsModule));
            moduleCatalog.AddModule(typeof(MCTools.MCToolsModule));
            moduleCatalog.AddModule(typeof(MCComposer.MCComposerModule));
        }
    }
}
