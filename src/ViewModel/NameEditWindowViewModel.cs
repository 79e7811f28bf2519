/*
 * Drives the dialog that renames a Dante device. Apply first validates the typed name and rejects
 * any name already used by a device in the given groups, ignoring case. It then reads the device's
 * lock state and, if the device is unlocked, ends connection monitoring and sends the new name;
 * each device call runs on a background task. Every failure shows an error dialog owned by the
 * edit window, and a success closes that window with a true result.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using System.Text.RegularExpressions;
using FenneFen.Model.DanteControl;
using FenneFen.Model;
using FenneFen.View;
using FenneFen.Properties;


namespace FenneFen.ViewModel
{
    public class NameEditWindowViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        private void RaisePropertyChanged([CallerMemberName] string PropertyName = null!)
        { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName)); }


        public ICommand ButtonApply { get; set; }
        public ICommand ButtonCancel { get; set; }
        public ICommand FuncName { get; set; }


        private readonly DeviceManagement DeviceManager;

        /// <summary>
        /// This is the device whose Dante name is shown and changed; its current name also labels
        /// the error dialogs.
        /// </summary>
        private readonly LA1Device Device;

        /// <summary>
        /// These groups' member devices supply the names that a new name must not repeat.
        /// </summary>
        private readonly List<LA1Group> LA1Groups;


        private string _Name;
        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }


        /// <summary>
        /// False while Apply is running and after Cancel. It is set to true at the end of
        /// construction and again whenever Apply stops on an error.
        /// </summary>
        private bool _Activity;
        public bool Activity
        {
            get { return _Activity; }
            set {
                if(_Activity != value)
                {
                    _Activity = value;
                    RaisePropertyChanged(nameof(Activity));
                }
            }
        }


        private double _WScale;
        public double WScale
        {
            get { return _WScale; }
            set
            {
                if (_WScale != value)
                {
                    _WScale = value;
                    RaisePropertyChanged(nameof(WScale));
                }
            }
        }


        public NameEditWindowViewModel(DeviceManagement DeviceManager, LA1Device Device, List<LA1Group> LA1Groups, double WScale)
        {
            ButtonApply = new CommandActionWindow(async (x) =>
            {
                // The window must be a NameEditWindow to own the error dialogs; for any other
                // window the command returns without touching Activity.
                NameEditWindow? Obj = x as NameEditWindow;
                if(Obj == null) { return; }

                Activity = false;

                // 文字数のチェック
                bool Judg = StrCheck(Name, true);

                // 重複名をチェック
                if (Judg)
                {
                    // Becomes true when an existing device name equals Name ignoring case, e.g.
                    // 'amp-01' against 'AMP-01'. If the edited device is itself in the groups, its
                    // unchanged name counts as well.
                    bool NameCheck = false;

                    List<DanteDevice> DanteDevices = new();
                    foreach (LA1Group Group in this.LA1Groups)
                    {
                        foreach (LA1Device Device in Group.GroupList)
                        {
                            DanteDevices.Add(Device.Dante);
                        }
                    }

                    foreach (DanteDevice tmpDanteDevice in DanteDevices)
                    {
                        if (Name.ToLower() == tmpDanteDevice.DeviceName.ToLower())
                        {
                            NameCheck = true;
                            break;
                        }
                    }

                    if (NameCheck)
                    {
                        Judg = false;
                    }
                    else
                    {
                        Judg = true;
                    }
                }
                else
                {
                    Judg = false;
                }

                // 文字数と重複のチェック結果
                if (!Judg)
                {
                    // One message covers both an invalid format and a duplicate name. Its result
                    // is discarded, and Activity is set back to true before returning.
                    _ = MessageOkWindow.ShowDialog(Resources.This_Device_Name_cannot_be_used_, this.WScale, Obj);
                    Activity = true;
                    return;
                }

                DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;

                // デバイスのロック状態を確認
                byte Lock = 0;
                // The lock query runs on a thread-pool task. Lock and ErrorCode are captured
                // locals that the task writes and this method reads after the await.
                await Task.Run(() =>
                {
                    ErrorCode = this.Device.Dante.GetDeviceLock(ref Lock);
                });

                if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    ShowCommunicationError(Obj, ErrorCode);
                    Activity = true;
                    return;
                }

                // Only the exact Constant.DanteLockStatusLock value blocks the rename; any other
                // lock value counts as unlocked.
                if (Lock == Constant.DanteLockStatusLock)
                {
                    ShowDeviceLockError(Obj);
                    Activity = true;
                    return;
                }

                // 名前変更を実行
                await Task.Run(() =>
                {
                    // Connection monitoring is ended in the same task as the rename, and nothing
                    // here restarts it, even if ChangeDeviceName then fails.
                    this.Device.Dante.EndConMon();
                    ErrorCode = this.Device.Dante.ChangeDeviceName(Name);
                });

                if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    ShowCommunicationError(Obj, ErrorCode);
                    Activity = true;
                    return;
                }

                // This point is reached only when the name passed both checks, the device was
                // unlocked and the rename succeeded. Activity stays false as the window closes.
                x.DialogResult = true;
                x.Close();
            });

            ButtonCancel = new CommandActionWindow((x) =>
            {
                Activity = false;

                x.Close();
            });

            FuncName = new CommandActionObj((x) =>
            {
                return;
            });

            this.DeviceManager = DeviceManager;
            this.Device = Device;
            this.LA1Groups = LA1Groups;

            this.WScale = WScale;

            // The edit box starts with the device's current name, and Activity becomes true only
            // after every field is set.
            Name = Device.Dante.DeviceName;

            Activity = true;
        }



        // 厳密なデバイス名称チェック
        private static bool StrCheck(string str, bool h_check)
        {
            // Allows only ASCII letters, digits and hyphens, with at least one character; e.g.
            // 'Amp_01' or 'Amp 01' fail here.
            const string regex = "^[a-zA-Z0-9-]+$";

            bool Judg = Regex.IsMatch(str, regex);

            if (Judg)
            {
                // The length must also be from 1 to DanteControlDllWrapper.MaxNameLength. With
                // h_check true, a leading or trailing hyphen fails, so 'Amp-01' passes but '-Amp'
                // and 'Amp-' do not.
                if (1 <= str.Length && str.Length <= DanteControlDllWrapper.MaxNameLength)
                {
                    if (h_check && str[0] == '-')
                    {
                        Judg = false;
                    }
                    else if (h_check && str[^1] == '-')
                    {
                        Judg = false;
                    }
                    else
                    {
                        Judg = true;
                    }
                }
                else
                {
                    Judg = false;
                }
            }
            else
            {
                Judg = false;
            }

            return Judg;
        }


        // デバイスの通信エラー
        private void ShowCommunicationError(Window WindowObj, DapiErrorCode ErrorCode)
        {
            // Reports the error against the device's current Dante name, passed as a one-item
            // list, with the dialog owned by the given window.
            ErrorMessage.ShowCommunicationError(new List<string> { Device.Dante.DeviceName },
                                                      WScale, WindowObj, ErrorCode);
        }


        private void ShowDeviceLockError(Window WindowObj)
        {
            // Uses the same pattern as ShowCommunicationError, for a device found locked before
            // the rename.
            ErrorMessage.ShowDeviceLockError(new List<string> { Device.Dante.DeviceName },
                                                    WScale, WindowObj);
        }
    }
}
