using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using MCManager.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Microsoft.Win32;
using Telerik.Windows.Controls;
using MCManager.Views;

namespace MCManager.ViewModels
{
  /// <summary>
  /// Dialog for picking a device description file. It reports its result through the context of
  /// "MainRegion": a full path under the local "xdd" folder, or the text "Retry".
  /// </summary>
  public class SelectXddViewModel : ViewModelBase
  {
    private readonly IRegionManager _regionManager;
    private MCManagerClass _mcManager;
    private ObservableCollection<FileDescription> _fileList;
    private RadWindow _window;
    private string _recommendedXDDFileName;

    /// <summary>
    /// The file list is read once, here. A file imported later is not listed until a new instance
    /// is created.
    /// </summary>
    public SelectXddViewModel()
    {
      // Get access to the region manager.
      _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();

      _mcManager = MCManagerClass.Instance;
      _recommendedXDDFileName = string.Empty;


      CreateFileList();
      this.AddNewXDDCommand = new DelegateCommand<object>(this.OnAddNewXDD);
      this.EnableAutoDetectCommand            = new DelegateCommand<object>(this.OnEnableAutoDetect);
      this.CancelCommand            = new DelegateCommand<object>(this.OnCancel);
      this.CreateMCFromXDDCommand    = new DelegateCommand<object>(this.OnCreateMCFromXDD, this.CanCreateMCFromXDD);
    }

    public RadWindow Window
    {
      get
      {
        return _window;
      }
      set
      {
        _window = value;
        this.OnPropertyChanged("Window");
      }
    }

    public String HeaderImage
    {
      get { return (string)ResourceNames.ImageConverter.Convert(null, null, "drive_48.png", null); } 
    }

    public String RecommendedXDDFileName
    {
      get
      {
        return _recommendedXDDFileName;
      }
      set
      {
        _recommendedXDDFileName = value;
        this.OnPropertyChanged("RecommendedXDDFileName");
      }
    }

    public ObservableCollection<FileDescription> Files
    {
      get
      {
        return _fileList;
      }

      set
      {
        _fileList = value;
        this.OnPropertyChanged("Files");
      }
    }

    public Boolean IsAutoDetectDisabled
    {
      get
      {
        // Returns the negated "AutoDetectXDD" setting. A null value reads as disabled, and a
        // string other than "True" or "False" throws.
        return !Convert.ToBoolean(ConfigurationManager.Instance.GetValue("AutoDetectXDD"));
      }
    }

    public Boolean FileExists
    {
      get
      {
        return File.Exists(MCManagerClass.Instance.GetCurrentDirectory() + "\\xdd\\" + _recommendedXDDFileName);
      }
    }

    // ####################### Command AddNewXDDCommand #######################
    public ICommand AddNewXDDCommand { get; private set; }
    /// <summary>
    /// Copies the chosen file into the local "xdd" folder, overwriting any file of the same name.
    /// The context then receives the copy's path, not the source path. Any exception is reported in
    /// an error window and the dialog stays open.
    /// </summary>
    public void OnAddNewXDD(object arg)
    {
        try
        {
            // Open a file chooser
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.DefaultExt = ".xdd";
            ofd.Filter = "Xml Device Description (.xdd)|*.xdd";

            // Get file name/path to open
            if (ofd.ShowDialog() == true)
            {
                // Get new path
                string pNewPath = ofd.FileName;

                // Get base path
                string pTargetToCopy = MCManagerClass.Instance.GetCurrentDirectory();
                pTargetToCopy += "\\xdd\\";

                string pFileName = "";
                // Keeps the text after the last backslash, so "C:\a\drive.xdd" gives "drive.xdd".
                string[] tokens = pNewPath.Split('\\');
                if (tokens.Length > 0)
                {
                    pFileName = tokens[tokens.Length - 1];
                    pTargetToCopy += pFileName;
                }

                // The copy runs before the context is set, so the path handed on already points to
                // an existing file.
                if (File.Exists(pNewPath))
                {
                    // Copy file
                    File.Copy(pNewPath, pTargetToCopy, true);

                    // Set the new path to the main window
                    _regionManager.Regions["MainRegion"].Context = pTargetToCopy;

                    // Quit the dialog
                    Window.Close();
                }
            }
        }
        catch (Exception ex)
        {
            UserInteractionWindow pWindow = new UserInteractionWindow(UserWindowType.Error, "Error", ex.Message, "", "");
            pWindow.Owner = Application.Current.MainWindow;
            pWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            pWindow.ShowDialog();
        }
    }

    // ####################### Command EnableAutoDetectCommand #######################
    public ICommand EnableAutoDetectCommand { get; private set; }
    /// <summary>
    /// The setting is saved before "Retry" is posted, so it persists whatever the main window does
    /// next.
    /// </summary>
    public void OnEnableAutoDetect(object arg)
    {
        // Enable
        ConfigurationManager.Instance.SetValue("AutoDetectXDD", true);
        ConfigurationManager.Instance.SaveConfiguration();

        // Signal to retry to detect after quitting
        _regionManager.Regions["MainRegion"].Context = "Retry";

        // Closes through the same path as the Cancel button.
        CancelCommand.Execute(null); // Cancel 
    }

    // ####################### Command CancelCommand #######################
    public ICommand CancelCommand { get; private set; }
    public void OnCancel(object arg)
    {
      Window.Close();
    }

    // ####################### Command CreateMCFromXDDCommand #######################
    public ICommand CreateMCFromXDDCommand { get; private set; }
    /// <summary>
    /// The argument is expected to be an IList&lt;object&gt; of the selected items. Any other type
    /// fails the cast. With several items selected, only the first is used.
    /// </summary>
    public void OnCreateMCFromXDD(object arg)
    {
        // Get list of selected items
        IList<object> lSelectedItems = (IList<object>)arg; 

        // Make sure a proper file was selected
        if ((lSelectedItems == null) || (lSelectedItems.Count == 0))
        {
            // Shown modally over the main window. This dialog stays open so the user can choose
            // again.
            UserInteractionWindow pWindow = new UserInteractionWindow(UserWindowType.Error, "Error", "No File selected", "", "");
            pWindow.Owner = Application.Current.MainWindow;
            pWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            pWindow.ShowDialog();

            return;
        }

        // Get first selected item
        FileDescription fd = (FileDescription)lSelectedItems.ElementAt(0);

        // Complete the path
        string lTargetToCopy = MCManagerClass.Instance.GetCurrentDirectory();
        lTargetToCopy += "\\xdd\\";

        // Set the new path to the main window
        _regionManager.Regions["MainRegion"].Context = lTargetToCopy + fd.Name;

        // Quit the dialog
        Window.Close();
    }
    
    /// <summary>
    /// Determines whether the create command can be executed.
    /// </summary>
    /// <param name="arg">The arg.</param>
    /// <returns>
    ///   Always <c>true</c>.
    /// </returns>
    public Boolean CanCreateMCFromXDD(object arg)
    {
        // Always enabled, so an empty selection is handled inside OnCreateMCFromXDD instead.
        return true;
    }

    /// <summary>
    /// Updates the UI.
    /// </summary>
    public void UpdateUI()
    {
      // Update the properties
      this.OnPropertyChanged(() => this.IsAutoDetectDisabled);
    }

    /// <summary>
    /// Creates the file list.
    /// </summary>
    private void CreateFileList()
    {
      // Assigns the field directly, bypassing the Files setter, so the change is raised explicitly
      // at the end.
      _fileList = new ObservableCollection<FileDescription>();
      string pathName = MCManagerClass.Instance.GetCurrentDirectory();
      pathName += "\\xdd\\";

      // A missing folder leaves the list empty.
      if (Directory.Exists(pathName))
      {
        // Sorted by full path in descending order, so "v2.xdd" is listed before "v1.xdd".
        var filePaths = from filename in Directory.EnumerateFiles(pathName, "*.xdd") orderby filename descending select filename;

        foreach (var filePath in filePaths)
        {
          // Removes the folder prefix, so "<dir>\xdd\motor.xdd" becomes "motor.xdd".
          string fileName = filePath.Substring(pathName.Length);
          _fileList.Add(new FileDescription(fileName));
        }
      }
      
      OnPropertyChanged("Files");
    }
  }
}
