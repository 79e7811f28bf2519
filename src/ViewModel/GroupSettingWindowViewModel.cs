/*
 * Backs a dialog that builds or edits a group of LA1Device units. GroupSet rows list candidate
 * units, each with an identify command, and GroupItemOrder rows form a fixed number of ordered
 * slots. The view model's constructor fills the slots from the group being edited and from custom
 * units that sit alone in their group, then snapshots the slot names. On OK it compares the slots
 * and the selected position with that snapshot. If anything changed, it reads each member's MAC
 * address, writes group, position and bank settings to all members in parallel, and resets units
 * dropped from the group. A failure at any step reports the failed unit names and closes the
 * window without setting DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FenneFen.Model;
using FenneFen.Model.DanteControl;
using FenneFen.Properties;
using FenneFen.View;

namespace FenneFen.ViewModel
{
    /// <summary>
    /// One candidate unit shown in the dialog, identified only by its device name; Checked is set
    /// true at construction for members of the group being edited and false for other candidates.
    /// </summary>
    public class GroupSet : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter below raises
        /// PropertyChanged for itself without passing a string.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string PropertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }
        /// <summary>
        /// Bound with the dialog window as its parameter; asks the unit whose device name equals
        /// Name to identify itself.
        /// </summary>
        public ICommand TaskIdent { get; set; }

        /// <summary>
        /// Shared list used to look up the unit by Name each time TaskIdent runs, so changing Name
        /// changes which unit is targeted.
        /// </summary>
        private readonly List<LA1Device> AllLA1Devices;

        private string _Name;
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                // The setter raises PropertyChanged only on an actual change, so assigning the
                // same value again does not refresh bindings; the other setters in this file
                // follow the same rule.
                if (_Name != value)
                {
                    _Name = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool _Checked;
        public bool Checked
        {
            get
            {
                return _Checked;
            }
            set
            {
                if (_Checked != value)
                {
                    _Checked = value;
                    RaisePropertyChanged();
                }
            }
        }

        private double _WScale;
        public double WScale
        {
            get
            {
                return _WScale;
            }
            set
            {
                if (_WScale != value)
                {
                    _WScale = value;
                    RaisePropertyChanged();
                }
            }
        }

        public GroupSet(List<LA1Device> AllLA1Devices, string Name, double WScale, bool Checked)
        {
            // The lambda is built before the fields below are assigned, which works because it
            // reads AllLA1Devices and Name only when the command runs, not here.
            this.TaskIdent = new CommandActionObj(async (x) =>
            {
                // Any parameter other than the group settings window makes the command do nothing,
                // since the window is needed as the owner of the error dialog.
                if (x is not GroupSettingWindow Obj)
                {
                    return;
                }
                // Matches on the Dante device name; if no unit has that name, nothing is sent and
                // no error is shown.
                LA1Device? Device = this.AllLA1Devices.Find((Model) => { return Model.Dante.DeviceName == this.Name; });
                if (Device != null)
                {
                    DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;
                    // IdentifyDevice blocks, so it runs on the thread pool; ErrorCode is captured
                    // by the lambda and read after the await, back on the calling context.
                    await Task.Run(() => { ErrorCode = Device.Dante.IdentifyDevice(); });
                    if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                    {
                        ShowCommunicationError(Obj, ErrorCode);
                    }
                }
            });
            // These assignments go through the property setters, but no handler can be attached
            // yet, so they only store the values.
            this.AllLA1Devices = AllLA1Devices;
            this.Name = Name;
            this.WScale = WScale;
            this.Checked = Checked;
        }
        /// <summary>
        /// Reports the failure for this one unit, passing WScale along to the shared error dialog.
        /// </summary>
        private void ShowCommunicationError(Window WindowObj, DapiErrorCode ErrorCode)
        {
            ErrorMessage.ShowCommunicationError(new List<string>() { this.Name }, this.WScale, WindowObj, ErrorCode);
        }
    }
    /// <summary>
    /// One slot in the fixed-length ordered member list: either a placeholder (IsSpace) or a named
    /// unit. Num is its one-based position, and the view model sets Top and Btm on the first and
    /// last filled slot.
    /// </summary>
    public class GroupItemOrder : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        private void RaisePropertyChanged([CallerMemberName] string PropertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }

        private string _Name;
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool _Top;
        public bool Top
        {
            get
            {
                return _Top;
            }
            set
            {
                if (_Top != value)
                {
                    _Top = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool _Btm;
        public bool Btm
        {
            get
            {
                return _Btm;
            }
            set
            {
                if (_Btm != value)
                {
                    _Btm = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool _IsSpace;
        public bool IsSpace
        {
            get
            {
                return _IsSpace;
            }
            set
            {
                if (_IsSpace != value)
                {
                    _IsSpace = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Text of the one-based slot number; no constructor sets it, so the view model fills it in
        /// after creating or replacing slots.
        /// </summary>
        private string _Num;
        public string Num
        {
            get
            {
                return _Num;
            }
            set
            {
                if (_Num != value)
                {
                    _Num = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Placeholder slot: empty name, IsSpace true, and both Top and Btm set.
        /// </summary>
        public GroupItemOrder()
        {
            this.IsSpace = true;
            this.Name = string.Empty;
            this.Top = true;
            this.Btm = true;
        }
        /// <summary>
        /// Filled slot for the named unit; IsSpace false is what lets the slot-counting scans step
        /// past it.
        /// </summary>
        public GroupItemOrder(string Str, bool Top, bool Btm)
        {
            this.Name = Str;
            this.Top = Top;
            this.Btm = Btm;
            this.IsSpace = false;
        }
        /// <summary>
        /// Filled slot with Top and Btm cleared, left for the caller to set.
        /// </summary>
        public GroupItemOrder(string Str) : this(Str, false, false) { }
        /// <summary>
        /// Shallow copy through MemberwiseClone: the backing fields are copied, so the clone keeps
        /// the name and flags it had at that moment even if the source is edited later.
        /// </summary>
        public GroupItemOrder Clone()
        {
            return (GroupItemOrder)this.MemberwiseClone();
        }
    }
    /// <summary>
    /// View model for the group settings dialog. OK reads the member order from GroupItemOrders,
    /// while NowGroupItemOrders holds the copy taken when construction finished, which CheckModify
    /// uses to detect changes.
    /// </summary>
    public class GroupSettingWindowViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        private void RaisePropertyChanged([CallerMemberName] string PropertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }
        /// <summary>
        /// Candidate and current member rows, listed by device name.
        /// </summary>
        public ObservableCollection<GroupSet> GroupSets { get; set; }
        /// <summary>
        /// Fixed-length list of Constant.MaxGroupDevices slots; the scans in the constructor and OK
        /// stop at the first placeholder, so only the leading run of filled slots counts as the
        /// group.
        /// </summary>
        public ObservableCollection<GroupItemOrder> GroupItemOrders { get; set; }
        /// <summary>
        /// Clone of each slot taken at the end of the constructor; compared by name in CheckModify.
        /// </summary>
        public ObservableCollection<GroupItemOrder> NowGroupItemOrders { get; set; }

        public ICommand ButtonOK { get; set; }

        public ICommand ButtonCancel { get; set; }

        /// <summary>
        /// Every known unit; used to resolve slot names back to devices.
        /// </summary>
        private readonly List<LA1Device> AllLA1Devices;

        /// <summary>
        /// Units passed in by the caller, possibly null. If it has at least two entries and the
        /// first one's group is listed, that group is the one edited, and its first entry supplies
        /// the initial position.
        /// </summary>
        private readonly List<LA1Device> Devices;

        private int _SelId;
        /// <summary>
        /// Selected placement; each change picks the icon path and sets Horizontal and Vertical to
        /// match, and a value matching none of the four cases falls back to the horizontal-top icon
        /// and layout.
        /// </summary>
        public int SelId
        {
            get
            {
                return _SelId;
            }
            set
            {
                if (_SelId != value)
                {
                    _SelId = value;
                    RaisePropertyChanged();
                    //アイコンを画像を切り替わるようにここで入れる
                    switch (_SelId)
                    {
                        case Constant.PositionHorizontalTop:
                            Vertical = false;
                            Horizontal = true;
                            Position = @"..\Resources\icon_placement_l_h-top.png";
                            break;
                        case Constant.PositionHorizontalBottom:
                            Vertical = false;
                            Horizontal = true;
                            Position = @"..\Resources\icon_placement_l_h-bottom.png";
                            break;
                        case Constant.PositionVerticalRight:
                            Vertical = true;
                            Horizontal = false;
                            Position = @"..\Resources\icon_placement_l_v-right.png";
                            break;
                        case Constant.PositionVerticalLeft:
                            Vertical = true;
                            Horizontal = false;
                            Position = @"..\Resources\icon_placement_l_v-left.png";
                            break;
                        default:
                            Vertical = false;
                            Horizontal = true;
                            Position = @"..\Resources\icon_placement_l_h-top.png";
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Relative path of the placement icon chosen by the SelId setter.
        /// </summary>
        private string _Position;
        public string Position
        {
            get
            {
                return _Position;
            }
            set
            {
                if (_Position != value)
                {
                    _Position = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool _Horizontal;
        public bool Horizontal
        {
            get
            {
                return _Horizontal;
            }
            set
            {
                if (_Horizontal != value)
                {
                    _Horizontal = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool _Vertical;
        public bool Vertical
        {
            get
            {
                return _Vertical;
            }
            set
            {
                if (_Vertical != value)
                {
                    _Vertical = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Number of leading filled slots found when the dialog opened; nothing in this class
        /// updates it afterwards.
        /// </summary>
        private int _GroupCount;
        public int GroupCount
        {
            get
            {
                return _GroupCount;
            }
            set
            {
                if (_GroupCount != value)
                {
                    _GroupCount = value;
                    RaisePropertyChanged();
                }

            }
        }

        private double _WScale;
        public double WScale
        {
            get
            {
                return _WScale;
            }
            set
            {
                if (_WScale != value)
                {
                    _WScale = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Width given to name columns; 160 until the constructor measures the names, after which
        /// it is at least 120.
        /// </summary>
        private int _NameWidth;
        public int NameWidth
        {
            get
            {
                return _NameWidth;
            }
            set
            {
                if (_NameWidth != value)
                {
                    _NameWidth = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Set true at the end of construction and cleared as soon as OK starts.
        /// </summary>
        private bool _Activity;
        public bool Activity
        {
            get
            {
                return _Activity;
            }
            set
            {
                if (_Activity != value)
                {
                    _Activity = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// True while OK writes to units; a return after a failure closes the window with it still
        /// true.
        /// </summary>
        private bool _Processing;
        public bool Processing
        {
            get
            {
                return _Processing;
            }
            set
            {
                if (_Processing != value)
                {
                    _Processing = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Builds the slots and candidate rows from the groups, numbers and flags the slots, sizes
        /// the name column, and only then takes the snapshot, so the snapshot matches what the
        /// dialog first shows.
        /// </summary>
        public GroupSettingWindowViewModel(List<LA1Device> AllLA1Devices, List<LA1Group> LA1Groups, List<LA1Device> Devices, double WScale)
        {
            // CommandActionWindow passes the window to OK; Cancel closes with DialogResult false.
            this.ButtonOK = new CommandActionWindow(OK);

            this.ButtonCancel = new CommandActionWindow((x) =>
            {
                x.DialogResult = false;
                x.Close();
            });

            this.AllLA1Devices = AllLA1Devices;
            this.Devices = Devices;

            this.GroupSets = new ObservableCollection<GroupSet>();

            this.GroupItemOrders = new ObservableCollection<GroupItemOrder>();
            // Start with all placeholder slots; the group loop below overwrites them from index 0.
            for (int i = 0; i < Constant.MaxGroupDevices; i++)
            {
                this.GroupItemOrders.Add(new GroupItemOrder());
            }

            for (int i = 0; i < this.GroupItemOrders.Count; i++)
            {
                this.GroupItemOrders[i].Num = (i + 1).ToString();
            }

            // _SelId starts at 0, so assigning 0 directly would be ignored by the setter's change
            // check and leave Position unset; going through -1 first makes the switch run for 0.
            SelId = -1;
            SelId = 0;

            // With a caller-supplied device, the placement starts from that unit's stored
            // position.
            if (Devices != null)
            {
                if (Devices.Count > 0)
                {
                    SelId = Devices[0].SetPosition;
                }
            }

            // Reset here and set to the filled-slot count once the slots are built.
            this.GroupCount = 0;
            this.WScale = WScale;
            this.NameWidth = 160;

            // Cont is the next slot to fill; slots are filled in the order the groups and their
            // members are listed.
            int Cont = 0;
            foreach (LA1Group Group in LA1Groups)
            {
                // The edited group: every member becomes a checked row and takes the next slot,
                // and continue skips the single-unit handling for it.
                if ((Devices != null) && ((this.Devices.Count >= 2) && (this.Devices[0].Group == Group)))
                {
                    foreach (LA1Device LA1Device in Group.GroupList)
                    {
                        this.GroupSets.Add(new GroupSet(this.AllLA1Devices, LA1Device.Dante.DeviceName, this.WScale, true));
                        this.GroupItemOrders[Cont] = new GroupItemOrder(LA1Device.Dante.DeviceName);
                        Cont++;
                    }
                    continue;
                }

                // Otherwise only groups of fewer than two units are offered, so members of other
                // multi-unit groups never appear in the dialog.
                if (Group.GroupList.Count < 2)
                {
                    foreach (LA1Device LA1Device in Group.GroupList)
                    {
                        // Units whose AudioSpec equals Constant.AudioSpec8ch, and units without
                        // Custom set, are not offered.
                        if (LA1Device.AudioSpec != Constant.AudioSpec8ch)
                        {
                            if (LA1Device.Custom)
                            {
                                // A lone unit that is the caller's first device starts in the slot
                                // list instead of as a candidate row; all others become unchecked
                                // candidates. For example, opening from a unit that is alone in
                                // its group puts it in slot 1 and lists the other eligible units
                                // as rows.
                                if ((Devices == null) || (Devices.Count == 0) || (LA1Device.Dante.DeviceName != this.Devices[0].Dante.DeviceName))
                                {
                                    this.GroupSets.Add(new GroupSet(this.AllLA1Devices, LA1Device.Dante.DeviceName, this.WScale, false));
                                }
                                else
                                {
                                    this.GroupItemOrders[Cont] = new GroupItemOrder(LA1Device.Dante.DeviceName);
                                    Cont++;
                                }
                            }
                        }
                    }
                }
            }

            // Count the leading filled slots; Ct ends at the first placeholder, or at the list
            // length if every slot is filled.
            int Ct = 0;

            for (Ct = 0; Ct < this.GroupItemOrders.Count; Ct++)
            {
                if (this.GroupItemOrders[Ct].IsSpace == true)
                {
                    break;
                }
            }

            this.GroupCount = Ct;

            // Mark the ends of the filled run: with Ct = 3, slot 0 gets Top, slot 2 gets Btm and
            // slot 1 gets neither; with Ct = 1, slot 0 gets both. Placeholders keep both flags
            // from their constructor.
            for (int i = 0; i < Ct; i++)
            {
                this.GroupItemOrders[i].Top = false;
                this.GroupItemOrders[i].Btm = false;
                if (i == 0)
                {

                    this.GroupItemOrders[i].Top = true;
                }
                if (i == (Ct - 1))
                {

                    this.GroupItemOrders[i].Btm = true;
                }
            }

            // Renumber again because the slots replaced in the group loop are new objects whose
            // Num is still null.
            for (int i = 0; i < this.GroupItemOrders.Count; i++)
            {
                this.GroupItemOrders[i].Num = (i + 1).ToString();
            }

            // Font settings come from the main window's TextWidth block. A MainWindow must be
            // open, because the cast result is dereferenced directly; a null TextWidth leaves
            // NameWidth at 160.
            TextBlock? MainTextWidth = ((MainWindow)System.Windows.Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w is MainWindow)).TextWidth;

            if (MainTextWidth != null)
            {

                // The width is the widest measured name plus 41 (1 + 10 + 30), never below 120,
                // measured with pixelsPerDip fixed at 1; a name measuring 95.6 gives (int)95.6 +
                // 41 = 136. Placeholder names are empty, so they stay under the 120 floor.
                int TempNameWidth = 120;
                foreach (GroupSet obj in this.GroupSets)
                {
                    FormattedText TextHalf = new FormattedText(obj.Name,
                    System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    new Typeface(MainTextWidth.FontFamily, MainTextWidth.FontStyle, MainTextWidth.FontWeight, MainTextWidth.FontStretch),
                    MainTextWidth.FontSize,
                    Brushes.Black, new NumberSubstitution(), 1);

                    if (TempNameWidth < (int)TextHalf.Width + 1 + 10 + 30)
                    {
                        TempNameWidth = (int)TextHalf.Width + 1 + 10 + 30;
                    }
                }

                foreach (GroupItemOrder obj in this.GroupItemOrders)
                {
                    FormattedText TextHalf = new FormattedText(obj.Name,
                    System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    new Typeface(MainTextWidth.FontFamily, MainTextWidth.FontStyle, MainTextWidth.FontWeight, MainTextWidth.FontStretch),
                    MainTextWidth.FontSize,
                    Brushes.Black, new NumberSubstitution(), 1);

                    if (TempNameWidth < (int)TextHalf.Width + 1 + 10 + 30)
                    {
                        TempNameWidth = (int)TextHalf.Width + 1 + 10 + 30;
                    }
                }

                NameWidth = TempNameWidth;
            }

            // Snapshot taken after numbering and flags are final; each entry is a clone, so later
            // edits to GroupItemOrders do not reach it.
            this.NowGroupItemOrders = new ObservableCollection<GroupItemOrder>();
            foreach (GroupItemOrder obj in this.GroupItemOrders)
            {
                this.NowGroupItemOrders.Add(obj.Clone());
            }

            this.Activity = true;
        }

        /// <summary>
        /// Outcome of CheckModify: False means neither slot names nor position changed,
        /// OnlyPosition means only the position differs from the caller's first device, and True
        /// means at least one slot name changed, whatever the position.
        /// </summary>
        private enum CheckModefyResult
        {
            False,
            True,
            OnlyPosition
        }

        /// <summary>
        /// Compares slot names index by index with the snapshot; a null list or a length mismatch
        /// reports False. Position counts only when Devices has an entry. Example: same names with
        /// SelId changed from the device's stored position gives OnlyPosition, and swapping slots 1
        /// and 2 gives True.
        /// </summary>
        private CheckModefyResult CheckModify()
        {
            CheckModefyResult CheckResult = CheckModefyResult.False;

            if ((this.GroupItemOrders == null) || (this.NowGroupItemOrders == null))
            {
                return CheckResult;
            }

            if (this.GroupItemOrders.Count != this.NowGroupItemOrders.Count)
            {
                return CheckResult;
            }

            if (Devices != null)
            {
                if (Devices.Count > 0)
                {
                    if (SelId != Devices[0].SetPosition)
                    {
                        CheckResult = CheckModefyResult.OnlyPosition;
                    }
                }
            }

            int count = 0;
            // count stops at the first slot whose name differs; reaching the end means the order
            // is unchanged, and the position result stands.
            for (count = 0; count < this.GroupItemOrders.Count; count++)
            {
                if (this.GroupItemOrders[count].Name.Equals(this.NowGroupItemOrders[count].Name) == false)
                {
                    break;
                }
            }

            if (count >= this.GroupItemOrders.Count)
            {
                return CheckResult;
            }

            return CheckModefyResult.True;
        }

        /// <summary>
        /// Handler for OK, run as async void so device calls can run on the thread pool between
        /// awaits. Nothing is written when CheckModify reports no change; DialogResult is set true
        /// only when something changed and no step failed.
        /// </summary>
        private async void OK(Window x)
        {
            if (x is not GroupSettingWindow Obj)
            {
                return;
            }
            // Cleared before any await and never set back, because every path through this method
            // ends by closing the window.
            this.Activity = false;

            CheckModefyResult CheckResult = CheckModify();

            if (CheckResult != CheckModefyResult.False)
            {
                // A changed slot order needs the beam settings applied again; the dialog's result
                // is discarded and the flow continues.
                if (CheckResult != CheckModefyResult.OnlyPosition)
                {
                    _ = MessageOkWindow.ShowDialog(Properties.Resources.Please_reapply_the_Beam_Settings_, this.WScale, Obj);
                }
                this.Processing = true;

                int Ct = 0;

                for (Ct = 0; Ct < this.GroupItemOrders.Count; Ct++)
                {
                    if (this.GroupItemOrders[Ct].IsSpace == true)
                    {
                        break;
                    }
                }

                // At least two filled slots are needed before group settings are written for a new
                // group. An existing group is written with fewer too, so that its removed units
                // are reset below.
                if ((Ct >= 2) || (this.Devices != null))
                {
                    // This local list shadows the Devices field: from here on, Devices is the new
                    // member list in slot order, while this.Devices is still the caller's list.
                    List<LA1Device> Devices = new List<LA1Device>();

                    for (int Idx = 0; Idx < Ct; Idx++)
                    {
                        // Resolve each filled slot by name; the first name with no matching unit
                        // stops the loop, leaving the list shorter than the slot count.
                        LA1Device? Device = AllLA1Devices.Find((Model) => { return Model.Dante.DeviceName == GroupItemOrders[Idx].Name; });

                        if (Device == null)
                        {
                            break;
                        }

                        Devices.Add(Device);
                    }

                    // Ct is counted again; nothing between the two scans changes the slots.
                    for (Ct = 0; Ct < this.GroupItemOrders.Count; Ct++)
                    {
                        if (this.GroupItemOrders[Ct].IsSpace == true)
                        {
                            break;
                        }
                    }

                    // Writes happen only when every filled slot resolved to a unit; otherwise they
                    // are skipped and the dialog still closes with DialogResult true.
                    if (Ct == Devices.Count)
                    {
                        // Holds the members' MAC bytes back to back in slot order, each device's
                        // bytes starting at Count * Constant.MacAddresByteSize; every member later
                        // receives this same buffer.
                        byte[] GroupMac = new byte[36];

                        int Count = 0;
                        bool WindowClose = false;
                        List<string> ErrorDeveces = new List<string>();
                        DapiErrorCode DispError = DapiErrorCode.AUD_SUCCESS;

                        // Reads run one after another; a failure is recorded and the loop goes on,
                        // so that device's bytes are still copied and every failing name is
                        // gathered before one error dialog.
                        foreach (LA1Device Device in Devices)
                        {
                            byte[] Mac = new byte[Constant.MacAddresByteSize];

                            DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;

                            await Task.Run(() => { ErrorCode = Device.Dante.GetVendorHostMac(Mac); });

                            if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                            {
                                ErrorDeveces.Add(Device.Dante.DeviceName);
                                DispError = ErrorCode;
                                WindowClose = true;
                            }

                            // Copies the first six bytes of Mac into this device's place in
                            // GroupMac.
                            GroupMac[(Count * Constant.MacAddresByteSize)] = Mac[0];
                            GroupMac[(Count * Constant.MacAddresByteSize) + 1] = Mac[1];
                            GroupMac[(Count * Constant.MacAddresByteSize) + 2] = Mac[2];
                            GroupMac[(Count * Constant.MacAddresByteSize) + 3] = Mac[3];
                            GroupMac[(Count * Constant.MacAddresByteSize) + 4] = Mac[4];
                            GroupMac[(Count * Constant.MacAddresByteSize) + 5] = Mac[5];
                            Count++;
                        }

                        // DispError keeps the code of the last failing unit, and one dialog lists
                        // all the failed names.
                        if (ErrorDeveces.Count > 0)
                        {
                            ErrorMessage.ShowCommunicationError(ErrorDeveces, this.WScale, Obj, DispError);
                        }

                        // Any read failure ends the run here, before any unit is written, and
                        // closes without setting DialogResult.
                        if (WindowClose == true)
                        {
                            x.Close();
                            return;
                        }

                        // One entry per member, prefilled with success so each parallel worker can
                        // write its own index, and so a skipped step counts as a success in the
                        // checks that follow.
                        List<DapiErrorCode> ErrorCodes = new List<DapiErrorCode>();
                        foreach (LA1Device Device in Devices)
                        {
                            ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                        }

                        // Group membership is written only when the slot order changed; a
                        // position-only change goes straight to the position step.
                        if (CheckResult != CheckModefyResult.OnlyPosition)
                        {
                            await Task.Run(
                                () =>
                                {
                                    Parallel.ForEach(
                                        Devices,
                                        (Device, State, Index) =>
                                        {
                                            // Index is the position in Devices, so ErrorCodes[i]
                                            // belongs to Devices[i] and each worker writes a
                                            // different element.
                                            ErrorCodes[(int)Index] = Device.SetGroupSync(GroupMac);
                                        }
                                    );
                                }
                            );
                        }

                        ErrorDeveces = new List<string>();
                        DispError = DapiErrorCode.AUD_SUCCESS;
                        // Collect failures in member order; the same report-then-close pattern
                        // follows each later step.
                        for (int Idx = 0; Idx < Devices.Count; Idx++)
                        {
                            if (ErrorCodes[Idx] != DapiErrorCode.AUD_SUCCESS)
                            {
                                ErrorDeveces.Add(Devices[Idx].Dante.DeviceName);
                                DispError = ErrorCodes[Idx];
                            }
                        }

                        if (ErrorDeveces.Count > 0)
                        {
                            ErrorMessage.ShowCommunicationError(ErrorDeveces, this.WScale, Obj, DispError);
                        }

                        // Any failed unit stops the run before the next step is sent.
                        for (int Idx = 0; Idx < Devices.Count; Idx++)
                        {
                            if (ErrorCodes[Idx] != DapiErrorCode.AUD_SUCCESS)
                            {
                                x.Close();
                                return;
                            }
                        }

                        // The position is written only when SelId lies between
                        // PositionHorizontalTop and PositionVerticalRight inclusive; other values
                        // skip this step without an error.
                        if (SelId >= Constant.PositionHorizontalTop && SelId <= Constant.PositionVerticalRight)
                        {
                            await Task.Run(
                                () =>
                                {
                                    Parallel.ForEach(
                                        Devices,
                                        (Device, State, Index) =>
                                        {
                                            ErrorCodes[(int)Index] = Device.SetPositionSync((byte)SelId);
                                        }
                                    );
                                }
                            );

                            ErrorDeveces = new List<string>();
                            DispError = DapiErrorCode.AUD_SUCCESS;
                            for (int Idx = 0; Idx < Devices.Count; Idx++)
                            {
                                if (ErrorCodes[Idx] != DapiErrorCode.AUD_SUCCESS)
                                {
                                    ErrorDeveces.Add(Devices[Idx].Dante.DeviceName);
                                    DispError = ErrorCodes[Idx];
                                }
                            }

                            if (ErrorDeveces.Count > 0)
                            {
                                ErrorMessage.ShowCommunicationError(ErrorDeveces, this.WScale, Obj, DispError);
                            }

                            for (int Idx = 0; Idx < Devices.Count; Idx++)
                            {
                                if (ErrorCodes[Idx] != DapiErrorCode.AUD_SUCCESS)
                                {
                                    x.Close();
                                    return;
                                }
                            }
                        }

                        // Bank reset sequence for a changed group: target bank, FIR select, then
                        // Bank1 (bank 0 on the wire). Each step runs only if the previous one
                        // succeeded on every unit.
                        if (CheckResult != CheckModefyResult.OnlyPosition)
                        {
                            await Task.Run(
                                () =>
                                {
                                    Parallel.ForEach(
                                        Devices,
                                        (Device, State, Index) =>
                                        {
                                            // ErrorCodes is reused here; each parallel step
                                            // overwrites every entry, so results from the position
                                            // step do not leak into this check.
                                            ErrorCodes[(int)Index] = Device.SetTargetBankSync(Constant.BankAll);
                                        }
                                    );
                                }
                            );

                            ErrorDeveces = new List<string>();
                            DispError = DapiErrorCode.AUD_SUCCESS;
                            for (int Idx = 0; Idx < Devices.Count; Idx++)
                            {
                                if (ErrorCodes[Idx] != DapiErrorCode.AUD_SUCCESS)
                                {
                                    ErrorDeveces.Add(Devices[Idx].Dante.DeviceName);
                                    DispError = ErrorCodes[Idx];
                                }
                            }

                            if (ErrorDeveces.Count > 0)
                            {
                                ErrorMessage.ShowCommunicationError(ErrorDeveces, this.WScale, Obj, DispError);
                            }

                            for (int Idx = 0; Idx < Devices.Count; Idx++)
                            {
                                if (ErrorCodes[Idx] != DapiErrorCode.AUD_SUCCESS)
                                {
                                    x.Close();
                                    return;
                                }
                            }

                            // A new three-element array is sent unchanged to every unit for the
                            // FIR select step.
                            sbyte[] Data = new sbyte[3];

                            await Task.Run(
                                () =>
                                {
                                    Parallel.ForEach(
                                        Devices,
                                        (Device, State, Index) =>
                                        {
                                            ErrorCodes[(int)Index] = Device.Dante.SetVendorFIRSelect(Data);
                                        }
                                    );
                                }
                            );

                            ErrorDeveces = new List<string>();
                            DispError = DapiErrorCode.AUD_SUCCESS;
                            for (int Idx = 0; Idx < Devices.Count; Idx++)
                            {
                                if (ErrorCodes[Idx] != DapiErrorCode.AUD_SUCCESS)
                                {
                                    ErrorDeveces.Add(Devices[Idx].Dante.DeviceName);
                                    DispError = ErrorCodes[Idx];
                                }
                            }

                            if (ErrorDeveces.Count > 0)
                            {
                                ErrorMessage.ShowCommunicationError(ErrorDeveces, this.WScale, Obj, DispError);
                            }

                            for (int Idx = 0; Idx < Devices.Count; Idx++)
                            {
                                if (ErrorCodes[Idx] != DapiErrorCode.AUD_SUCCESS)
                                {
                                    x.Close();
                                    return;
                                }
                            }

                            await Task.Run(
                                () =>
                                {
                                    Parallel.ForEach(
                                        Devices,
                                        (Device, State, Index) =>
                                        {
                                            ErrorCodes[(int)Index] = Device.SetBankSync(Constant.Bank1);
                                        }
                                    );
                                }
                            );

                            ErrorDeveces = new List<string>();
                            DispError = DapiErrorCode.AUD_SUCCESS;
                            for (int Idx = 0; Idx < Devices.Count; Idx++)
                            {
                                if (ErrorCodes[Idx] != DapiErrorCode.AUD_SUCCESS)
                                {
                                    ErrorDeveces.Add(Devices[Idx].Dante.DeviceName);
                                    DispError = ErrorCodes[Idx];
                                }
                            }

                            if (ErrorDeveces.Count > 0)
                            {
                                ErrorMessage.ShowCommunicationError(ErrorDeveces, this.WScale, Obj, DispError);
                            }

                            for (int Idx = 0; Idx < Devices.Count; Idx++)
                            {
                                if (ErrorCodes[Idx] != DapiErrorCode.AUD_SUCCESS)
                                {
                                    x.Close();
                                    return;
                                }
                            }
                        }

                        // Units in the caller's list that are missing from the new member list
                        // have left the group and are reset with SetGroupInitSync.
                        List<LA1Device> ReleaseDevices = new List<LA1Device>();

                        // ErrorCodes is cleared and rebuilt with one entry per released unit, so
                        // from here its indexes follow ReleaseDevices rather than Devices.
                        ErrorCodes.Clear();

                        if (this.Devices != null)
                        {
                            foreach (LA1Device LA1Device in this.Devices)
                            {
                                // Matched by Dante device name, the same key used to resolve
                                // slots.
                                if (Devices.Find((Device) => { return Device.Dante.DeviceName == LA1Device.Dante.DeviceName; }) == null)
                                {
                                    ReleaseDevices.Add(LA1Device);
                                    ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                                }
                            }

                            // With nothing to release, the checks below see an empty list and the
                            // run falls through to success.
                            if (ReleaseDevices.Count > 0)
                            {
                                await Task.Run(
                                    () =>
                                    {
                                        Parallel.ForEach(
                                            ReleaseDevices,
                                            (Device, State, Index) =>
                                            {
                                                ErrorCodes[(int)Index] = Device.SetGroupInitSync();
                                            }
                                        );
                                    }
                                );
                            }

                            ErrorDeveces = new List<string>();
                            DispError = DapiErrorCode.AUD_SUCCESS;
                            for (int Idx = 0; Idx < ReleaseDevices.Count; Idx++)
                            {
                                if (ErrorCodes[Idx] != DapiErrorCode.AUD_SUCCESS)
                                {
                                    ErrorDeveces.Add(ReleaseDevices[Idx].Dante.DeviceName);
                                    DispError = ErrorCodes[Idx];
                                }
                            }

                            if (ErrorDeveces.Count > 0)
                            {
                                ErrorMessage.ShowCommunicationError(ErrorDeveces, this.WScale, Obj, DispError);
                            }

                            for (int Idx = 0; Idx < ReleaseDevices.Count; Idx++)
                            {
                                if (ErrorCodes[Idx] != DapiErrorCode.AUD_SUCCESS)
                                {
                                    x.Close();
                                    return;
                                }
                            }
                        }
                    }
                }

                // Reached only when something changed and no failure return was taken, including
                // the paths where the slot checks skipped the writes.
                x.DialogResult = true;
            }

            // Also runs when CheckModify found no change, in which case the window closes without
            // DialogResult being set.
            this.Processing = false;
            x.Close();
        }
    }
}
