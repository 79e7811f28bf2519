/*
 * Backs the import dialog by taking a map of import options to on/off flags and enabling Next
 * while at least one flag is true. OK and Cancel set the window's dialog result and close it. The
 * checkbox command re-reads the same dictionary instance, so flags changed in place are picked up.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace FenneFen.ViewModel
{
    public class ImportWindowViewModel : BaseViewModel
    {
        public bool _nextEnabled = false;

        public ICommand ButtonOK { get; set; }
        public ICommand ButtonCancel { get; set; }
        public ICommand CheckedBox { get; set; }
        public Dictionary<EnumImportValid, bool> ImportValid { get; set; }

        public bool NextEnabled
        {
            get { return _nextEnabled; }
            set
            {
                if (_nextEnabled != value)
                {
                    _nextEnabled = value;
                    RaisePropertyChanged("NextEnabled");
                }
            }
        }

        public ImportWindowViewModel(Dictionary<EnumImportValid, bool> importValid, double wScale)
            : base(wScale)
        {
            this.ButtonOK = new CommandActionObj((x) =>
            {
                var wind = x as View.ImportWindow;
                if (wind == null) return;
                // Activity is cleared only on OK, not on Cancel.
                Activity = false;
                wind.DialogResult = true;
                wind.Close();
            }
            );

            this.ButtonCancel = new CommandActionObj((x) =>
            {
                var wind = x as View.ImportWindow;
                if (wind == null) return;
                wind.DialogResult = false;
                wind.Close();
            }
            );

            this.CheckedBox = new CommandActionObj((x) =>
            {
                // Any parameter other than the import window leaves NextEnabled unchanged.
                if (!(x is View.ImportWindow)) return;
                CheckValid();
            }
            );

            // importValid must be non-null because CheckValid enumerates it immediately.
            this.ImportValid = importValid;
            CheckValid();
        }

        /// <summary>
        /// For example, {A: false, B: true} stops at B and enables Next, while an empty or
        /// all-false map disables it.
        /// </summary>
        void CheckValid()
        {
            bool en = false;
            foreach (var item in ImportValid)
            {
                if (item.Value)
                {
                    en = true;
                    break;
                }
            }
            NextEnabled = en;
        }

    }
}
