/*
 * Immutable pair of flags returned by the save-all confirmation dialog. Execute tells whether the
 * user confirmed, and Commit carries the dialog's commit checkbox. Both are fixed in the
 * constructor and exposed read-only.
 */
using Unity;
using Telerik.Windows.Controls;
using MCManager.Views;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using MCManager.Models;
using MCManager;
using MCLIB_NET;


namespace MCManager.ViewModels
{
    public class SaveAllReviewResult
    {
        private bool _execute;
        private bool _commit;

        public SaveAllReviewResult(bool execute, bool commit)
        {
            _execute = execute;
            _commit = commit;
        }

        public bool Execute
        {
            get
            {
                return _execute;
            }
        }

        public bool Commit
        {
            get
            {
                return _commit;
            }
        }
    }
}
