/*
 * Prepares the export dialog: it lists the devices to export, notes which presets on each device
 * are switched on but have no name, and sizes the name column to fit the longest device name. The
 * OK command asks for a target XML file, hands the stored device list to DeviceParams.SaveParams
 * and reports any failure in a message box. Cancel just closes the window with a false result. The
 * preset check in the constructor also changes the devices themselves, turning off the unnamed
 * presets before they are saved.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using FenneFen.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace FenneFen.ViewModel
{
    public class ExportWindowViewModel : BaseViewModel
    {
        /// <summary>
        /// Kept so the OK command saves the same device objects the constructor adjusted.
        /// </summary>
        private readonly List<LA1Device> _devices;
        public ObservableCollection<ExportDevice> ExportDevices { get; set; }
        public ICommand ButtonOK { get; set; }
        public ICommand ButtonCancel { get; set; }

        private int _nameWidth;
        public int NameWidth
        {
            get => _nameWidth;
            set
            {
                if (_nameWidth != value)
                {
                    _nameWidth = value;
                    RaisePropertyChanged();
                }
            }
        }
        public ExportWindowViewModel(List<LA1Device> devices, double wScale) : base(wScale)
        {
            ButtonOK = new CommandActionObj(x =>
            {
                View.ExportWindow ViewObj = x as View.ExportWindow;
                if (ViewObj == null)
                {
                    return;
                }

                // Activity, from the base class, is cleared before the file dialog opens.
                Activity = false;

                string FileName = string.Empty;
                using (var SaveFileDialog = new CommonSaveFileDialog())
                {
                    SaveFileDialog.Title = Properties.Resources.Save_as_new_file;
                    SaveFileDialog.DefaultExtension = "xml";
                    SaveFileDialog.Filters.Add(new CommonFileDialogFilter("XML", "*.xml"));
                    // Cancelling the file dialog closes the export window with DialogResult false,
                    // so no file is written.
                    if (SaveFileDialog.ShowDialog(ViewObj) != CommonFileDialogResult.Ok)
                    {
                        ViewObj.DialogResult = false;
                        ViewObj.Close();
                        return;
                    }
                    // ParsingName gives the chosen item's full file system path, which is used as
                    // the save target.
                    FileName = SaveFileDialog.FileAsShellObject.ParsingName;
                }
                var CDevice = new DeviceParams(_devices);
                var err = CDevice.SaveParams(FileName);
                // Path errors and free-space errors get their own messages; any other failure is
                // reported as not writeable.
                if (err != DeviceParams.ExportError.Success)
                {
                    if (err == DeviceParams.ExportError.ExportPathError)
                    {
                        View.MessageOkWindow.ShowDialog(Properties.Resources.ExportFailedFileNameOrPath, WScale, ViewObj);
                    }
                    else if (err == DeviceParams.ExportError.ExportVolumeError)
                    {
                        View.MessageOkWindow.ShowDialog(Properties.Resources.ExportFailedFreeSpace, WScale, ViewObj);
                    }
                    else 
                    {
                        View.MessageOkWindow.ShowDialog(Properties.Resources.ExportFailedNotWriteable, WScale, ViewObj);
                    }
                }

                // The window closes with DialogResult true even when saving failed, once the
                // message box has been dismissed.
                ViewObj.DialogResult = true;
                ViewObj.Close();
            });
            ButtonCancel = new CommandActionObj(x =>
            {
                View.ExportWindow ViewObj = x as View.ExportWindow;
                if (ViewObj == null)
                {
                    return;
                }
                ViewObj.DialogResult = false;
                ViewObj.Close();
            });

            _devices = devices;
            ExportDevices = new ObservableCollection<ExportDevice>();

            // A null or empty list leaves ExportDevices empty.
            if (devices != null && (devices.Count > 0))
            {
                foreach (LA1Device device in devices)
                {
                    string strUnknownPreset = string.Empty;
                    // Checks the first ten preset slots, so Filter and Directry must each hold at
                    // least ten entries.
                    for(int i = 0; i < 10; ++i)
                    {
                        if (device.BeamDirectryObj.Filter[i] == 1)
                        {
                            if (device.BeamDirectryObj.Directry[i].Equals(string.Empty))
                            {
                                // The Filter entry is changed in place on the device held in
                                // _devices, so the later save through that list sees the slot
                                // turned off.
                                device.BeamDirectryObj.Filter[i] = 0;

                                // プリセット名が無いものは、出力しない
                                if (!strUnknownPreset.Equals(String.Empty))
                                {
                                    strUnknownPreset += ",";
                                }
                                // Slot numbers are shown one-based; e.g. unnamed slots at indexes
                                // 1 and 4 give the resource prefix with 2, a comma, then the
                                // prefix with 5.
                                strUnknownPreset += Properties.Resources.Preset__ + (i + 1).ToString();
                            }
                        }
                    }
                    ExportDevices.Add(new ExportDevice(device, strUnknownPreset, WScale));
                }
            }

            // 160 stays as the width when no main window or TextWidth element is found.
            NameWidth = 160;
            // Measurement borrows the font of the main window's TextWidth element, so widths match
            // the text as the main window draws it.
            var w = Application.Current.Windows.OfType<Window>().FirstOrDefault(win => win is View.MainWindow) as View.MainWindow;
            var MainTextWidth = w?.TextWidth;
            if (MainTextWidth != null)
            {
                // Starts from 120, so once measuring is possible the column is never narrower than
                // that, even with no devices.
                int nameWidth = 120;      // 初期値
                foreach (ExportDevice exportDevice in ExportDevices)
                {
                    var formattedText = new FormattedText(exportDevice.Name, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(MainTextWidth.FontFamily, MainTextWidth.FontStyle, MainTextWidth.FontWeight, MainTextWidth.FontStretch),
                        MainTextWidth.FontSize, Brushes.Black, new NumberSubstitution(), 1);

                    // Each name needs its measured width plus 41; e.g. a name measured at 95.7
                    // gives 95 + 41 = 136, which beats 120, and the widest name wins.
                    if (nameWidth < (int)formattedText.Width + 1 + 10 + 30)
                    {
                        nameWidth = (int)formattedText.Width + 1 + 10 + 30;           // 1は補正　10はスクロールバー幅
                    }
                }
                NameWidth = nameWidth;
            }
        }

        /// <summary>
        /// One row of the export list: the device name and the comma-joined list of its unnamed
        /// presets that were switched off.
        /// </summary>
        public class ExportDevice : BaseViewModel
        {
            public string Name
            {
                get => _name;
                set
                {
                    if (_name != value)
                    {
                        _name = value;
                        RaisePropertyChanged();
                    }
                }
            }

            public string UnknownPreset
            {
                get => _unknownPreset;
                set
                {
                    if (_unknownPreset != value)
                    {
                        _unknownPreset = value;
                        RaisePropertyChanged();
                    }
                }
            }

            private string _name;
            private string _unknownPreset;

            public ExportDevice(LA1Device device, string unknownPreset, double wScale) : base(wScale)
            {
                Name = device.Dante.DeviceName;
                UnknownPreset = unknownPreset;
            }
        }
    }
}
