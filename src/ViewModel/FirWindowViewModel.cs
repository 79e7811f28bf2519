/*
 * Lets the user pick, for one preset bank, how a group of LA1 devices filters its output, and
 * sends that choice to every device. There are four modes: bypass, a user folder of coefficient
 * files, a steering-and-spread table and an environmental (room) table. Initialize builds the
 * commands and default state, and InitializeCommunication then reads the current selection back
 * from the first device. The Apply command switches every device to the chosen bank and loads
 * GroupCount × 8 CSV files of 1024 coefficients. It then sends a three-byte selection to each
 * device and opens the progress window with those coefficients. UpdateCoordinate and
 * UpdateBeamImage refresh the displayed target point and beam pictures whenever the steering or
 * environmental inputs change.
 */
using Microsoft.VisualBasic.FileIO;
using Microsoft.WindowsAPICodePack.Dialogs;
using FenneFen.Model;
using FenneFen.Model.DanteControl;
using FenneFen.Properties;
using FenneFen.View;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenneFen.ViewModel
{
    /// <summary>
    /// View Model for FIR Filter Window
    /// </summary>
    internal class FirWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>Beamデータ フォルダ名</summary>
        public const string BeamDataFolderName = "BeamData";

        /// <summary>Beamイメージ フォルダ名</summary>
        public const string BeamImageFolderName = "BeamImage";

        /// <summary>座標ファイル名</summary>
        private const string CoordinateFileName = "Coordinate.csv";

        /// <summary>ビームイメージファイル拡張名</summary>
        private const string BeamImageFileExpand = "@2x.png";

        //修正の影響を少なくするためにフォルダ名を定義してorで繋げていた部分を定義して参照する様にした。
        /// <summary>Beam調整 フォルダ名</summary>
        public const string BeamAjustmentFolderName = "BeamData\\Beamforming";
        /// <summary>環境設定 フォルダ名</summary>
        public const string EnvironmentalFolderName = "BeamData\\Room_setting";
        /// <summary>LA1付属 フォルダ名</summary>
        public const string LargeFolderName = "Large";
        /// <summary>LA1付属 フォルダ名</summary>
        public const string MediumFolderName = "Medium";
        /// <summary>LA1付属 フォルダ名</summary>
        public const string SmallFolderName = "Small";
        /// <summary>LA1付属 フォルダ名</summary>
        public const string FlatFolderName = "Flat";
        /// <summary>LA1付属 フォルダ名</summary>
        public const string SlantFolderName = "Slant";
        /// <summary>モジュール個数 フォルダ名</summary>
        public const string ModuleFolderName = "module";

        /// <summary>グループ数毎の最大スティアリング値</summary>
        private readonly int[] ModuleMaxSteeringValue = new int[] { 20, 20, 30, 30, 40, 40 };

        /// <summary>グループ数毎の最大スプレッド値</summary>
        private readonly int[] ModuleMaxSpreadValue = new int[] { 40, 50, 60, 70, 80, 90 };

        /// <summary>スプレッド最大値減少値</summary>
        private readonly int SpreadDownStep = 10;

        /// <summary>Meter-Inch変換</summary>
        private const double MeterToInch = 39.3701;

        /// <summary>Feet-Inch変換</summary>
        private const int FeetToInch = 12;

        /// <summary>デバイス管理クラスインスタンス</summary>
        private DeviceManagement DeviceManager;

        /// <summary>デバイスリストセット</summary>
        private List<LA1Device> Devices;

        /// <summary>
        /// PropertyChangedEventHandler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PropertyChanged通知
        /// </summary>
        /// <param name="PropertyName">プロパティ名</param>
        private void RaisePropertyChanged([CallerMemberName] string PropertyName = null)
        {
            // Setters that call this with no argument get their own property name through
            // CallerMemberName. When nothing is subscribed, the null-conditional call skips
            // raising the event.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }
        //==============================================================================

        /// <summary>コマンド APPLY</summary>
        public ICommand ButtonApply { get; set; }

        /// <summary>コマンド CANCEL</summary>
        public ICommand ButtonCancel { get; set; }

        /// <summary>コマンド Steering</summary>
        public ICommand funcSteering { get; set; }

        /// <summary>コマンド Spread</summary>
        public ICommand funcSpread { get; set; }

        /// <summary>コマンド ButtonSelect</summary>
        public ICommand ButtonSelect { get; set; }

        /// <summary>コマンド ComboBoxBank</summary>
        public ICommand funcCombo { get; set; }

        //==============================================================================
        //変更通知

        /// <summary>現在Bank</summary>
        private string _CurrBank;
        /// <summary>現在Bank 参照</summary>
        public string CurrBank
        {
            set
            {
                // The guard raises PropertyChanged only on a real change. Setting this text does
                // not switch any device bank: Apply and funcCombo compare it with the ten preset
                // strings to pick the bank when they run.
                if (_CurrBank != value)
                {
                    _CurrBank = value;
                    RaisePropertyChanged();
                }
            }
            get
            {
                return _CurrBank;
            }
        }
        
        /// <summary>コンボボックス内容</summary>
        public ObservableCollection<string> CurrBanks { get; set; }

        /// <summary>FirDataFile選択ボタンフォルダ名</summary>
        private string _FolderName;
        /// <summary>フォルダ名 ボタン</summary>
        public string FolderName
        {
            set
            {
                // FolderName serves two roles. It is the folder read in user mode, and Apply
                // stores it against the chosen bank on every device before switching banks.
                // funcCombo later restores it from the device with GetBeamDirectryBank, so each
                // bank keeps its own folder.
                if (_FolderName != value)
                {
                    _FolderName = value;

                    RaisePropertyChanged(nameof(FolderName));
                }
            }
            get
            {
                return _FolderName;
            }
        }

        /// <summary>Bypass選択 変更通知</summary>
        private bool _ChkRadio0;
        /// <summary>Bypass選択 変更通知 参照</summary>
        public bool ChkRadio0
        {
            set
            {
                if (_ChkRadio0 != value)
                {
                    _ChkRadio0 = value;

                    RaisePropertyChanged(nameof(ChkRadio0));

                    // Turning bypass on hides the coordinate and image panels. It does not clear
                    // ChkRadio2 or ChkRadio3 here. Apply tests the flags in the order 0, 1, 2, 3,
                    // so the first true flag decides the mode.
                    if (value)
                    {
                        CoordinateVisible = false;
                        ImageVisible = false;
                    }
                }
            }
            get
            {
                return _ChkRadio0;
            }
        }

        /// <summary> User選択 変更通知</summary>
        private bool _ChkRadio1;
        /// <summary> User選択 変更通知 参照</summary>
        public bool ChkRadio1
        {
            set
            {
                if (_ChkRadio1 != value)
                {
                    _ChkRadio1 = value;

                    RaisePropertyChanged(nameof(ChkRadio1));

                    // User mode shows no target point or beam picture, so both panels are hidden.
                    // Like bypass, it leaves the other mode flags untouched.
                    if (value)
                    {
                        CoordinateVisible = false;
                        ImageVisible = false;
                    }
                }
            }
            get
            {
                return _ChkRadio1;
            }
        }

        /// <summary>Steering&Spread選択 変更通知</summary>
        private bool _ChkRadio2;
        /// <summary>Steering&Spread選択 変更通知参照</summary>
        public bool ChkRadio2
        {
            set
            {
                if (_ChkRadio2 != value)
                {
                    _ChkRadio2 = value;

                    RaisePropertyChanged(nameof(ChkRadio2));

                    // Switching steering mode on clears environmental mode first, so the refresh
                    // that follows never sees both flags true. Clearing ChkRadio3 with false only
                    // notifies, because its setter does extra work only for true.
                    if (value)
                    {
                        ChkRadio3 = false;

                        UpdateCoordinate();
                        UpdateBeamImage();
                    }
                }
            }
            get
            {
                return _ChkRadio2;
            }
        }

        /// <summary>Environmental選択 変更通知</summary>
        private bool _ChkRadio3;
        /// <summary>Environmental選択 変更通知 参照</summary>
        public bool ChkRadio3
        {
            set
            {
                if (_ChkRadio3 != value)
                {
                    _ChkRadio3 = value;

                    RaisePropertyChanged(nameof(ChkRadio3));

                    if (value)
                    {
                        // Mirrors ChkRadio2: environmental mode turns steering mode off before the
                        // coordinate and image refresh. BeamReverse then reads false, because it
                        // requires ChkRadio2.
                        ChkRadio2 = false;

                        UpdateCoordinate();
                        UpdateBeamImage();
                    }
                }
            }
            get
            {
                return _ChkRadio3;
            }
        }

        /// <summary>Depth Large 変更通知</summary>
        private bool _ChkDepth_Large;
        /// <summary> Depth Large 変更通知 参照</summary>
        public bool ChkDepth_Large
        {
            set
            {
                if (_ChkDepth_Large != value)
                {
                    _ChkDepth_Large = value;

                    RaisePropertyChanged(nameof(ChkDepth_Large));
                }

                // The refresh runs on every assignment while environmental mode is on, even when
                // the value did not change. The setter does not clear Mid or Small. Apply,
                // UpdateCoordinate and UpdateBeamImage take the first true flag among Large, Mid
                // and Small.
                if (ChkRadio3)
                {
                    UpdateCoordinate();
                    UpdateBeamImage();
                }
            }
            get
            {
                return _ChkDepth_Large;
            }
        }

        /// <summary> Depth Mid 変更通知</summary>
        private bool _ChkDepth_Mid;
        /// <summary> Depth Mid 変更通知 参照</summary>
        public bool ChkDepth_Mid
        {
            set
            {
                if (_ChkDepth_Mid != value)
                {
                    _ChkDepth_Mid = value;

                    RaisePropertyChanged(nameof(ChkDepth_Mid));
                }

                // Mid is used only when Large is false, because every reader tests Large first.
                if (ChkRadio3)
                {
                    UpdateCoordinate();
                    UpdateBeamImage();
                }
            }
            get
            {
                return _ChkDepth_Mid;
            }
        }

        /// <summary> Depth Small 変更通知</summary>
        private bool _ChkDepth_Small;
        /// <summary> Depth Small 変更通知 参照</summary>
        public bool ChkDepth_Small
        {
            set
            {
                if (_ChkDepth_Small != value)
                {
                    _ChkDepth_Small = value;

                    RaisePropertyChanged(nameof(ChkDepth_Small));
                }

                // Small is used only when both Large and Mid are false. When no depth flag is
                // true, the folder and image names get no depth segment.
                if (ChkRadio3)
                {
                    UpdateCoordinate();
                    UpdateBeamImage();
                }
            }
            get
            {
                return _ChkDepth_Small;
            }
        }

        /// <summary> Type Flat 変更通知</summary>
        private bool _ChkType_Flat;
        /// <summary> Type Flat 変更通知 参照</summary>
        public bool ChkType_Flat
        {
            set
            {
                if (_ChkType_Flat != value)
                {
                    _ChkType_Flat = value;

                    RaisePropertyChanged(nameof(ChkType_Flat));
                }

                // Flat is tested before Sloped wherever the room type is turned into a path, image
                // name or data byte, so Flat wins if both are true.
                if (ChkRadio3)
                {
                    UpdateCoordinate();
                    UpdateBeamImage();
                }
            }
            get
            {
                return _ChkType_Flat;
            }
        }

        /// <summary>Type Sloped 変更通知</summary>
        private bool _ChkType_Sloped;
        /// <summary> Type Sloped 変更通知 参照</summary>
        public bool ChkType_Sloped
        {
            set
            {
                if (_ChkType_Sloped != value)
                {
                    _ChkType_Sloped = value;

                    RaisePropertyChanged(nameof(ChkType_Sloped));
                }

                // Sloped maps to the "Slant" folder segment and data value 1, but to "sloped_" in
                // image names.
                if (ChkRadio3)
                {
                    UpdateCoordinate();
                    UpdateBeamImage();
                }
            }
            get
            {
                return _ChkType_Sloped;
            }
        }

        /// <summary> Groupカウント</summary>
        private int _GroupCount;
        /// <summary>Groupカウント 参照</summary>
        public int GroupCount
        {
            set
            {
                // GroupCount is set once from the device count. It acts as a 1-based index into
                // the six-entry steering and spread tables, so it must be 1 to 6. It also fixes
                // the coefficient file count at GroupCount × 8.
                if (_GroupCount != value)
                {
                    _GroupCount = value;

                    RaisePropertyChanged(nameof(GroupCount));
                }
            }
            get
            {
                return _GroupCount;
            }
        }

        /// <summary>表示倍率</summary>
        private double _WScale;
        /// <summary>表示倍率 参照</summary>
        public double WScale
        {
            set
            {
                if (_WScale != value)
                {
                    _WScale = value;

                    RaisePropertyChanged(nameof(WScale));
                }
            }
            get
            {
                return _WScale;
            }
        }

        /// <summary>アクティブ変更通知</summary>
        private bool _Activity;
        /// <summary> アクティブ変更通知 参照</summary>
        public bool Activity
        {
            set
            {
                if (_Activity != value)
                {
                    _Activity = value;

                    RaisePropertyChanged(nameof(Activity));

                    // When the window becomes active again, focus returns once to the control
                    // whose command cleared Activity. FocusObj is then set to null, so a later
                    // re-enable does not steal focus.
                    if (Activity)
                    {
                        if (FocusObj != null)
                        {
                            FocusObj.Focus();
                            FocusObj = null;
                        }
                    }
                }
            }
            get
            {
                return _Activity;
            }
        }

        /// <summary>処理中変更通知</summary>
        private bool _Processing;
        /// <summary>処理中変更通知 参照</summary>
        public bool Processing
        {
            set
            {
                // Initialize sets this true and InitializeCommunication clears it when it
                // finishes, whether or not the device read succeeded.
                if (_Processing != value)
                {
                    _Processing = value;

                    RaisePropertyChanged(nameof(Processing));
                }
            }
            get
            {
                return _Processing;
            }
        }

        /// <summary>コントロールフォーカス変更通知</summary>
        private Control FocusObj = null;

        /// <summary>Steering 変更通知</summary>
        private int _SteeringValue;
        /// <summary>Steering 参照</summary>
        public int SteeringValue
        {
            set
            {
                if (_SteeringValue != value)
                {
                    _SteeringValue = value;

                    RaisePropertyChanged(nameof(SteeringValue));
                }

                // The steering tables are indexed by GroupCount - 1, so GroupCount must already be
                // 1 to 6 before any steering assignment. This recomputation runs on every
                // assignment, including one that repeats the current value.
                var MaxSpreadForGroup = ModuleMaxSpreadValue[GroupCount - 1];
                var fSteeringValue = System.Math.Abs(value);
                // fSteeringValue is an int, so the division truncates before it widens to double.
                // Steering 12 gives 12 / 5 = 2, and steering 4 gives 0, which means no reduction.
                double dGap = fSteeringValue / 5;
                // Each full step of 5 steering removes SpreadDownStep (10) from the group maximum.
                // With 3 groups (max 60) and steering -12, the new maximum is 60 - 2 × 10 = 40.
                // With 2 groups (max 50) and steering 7, it is 50 - 10 = 40.
                MaxSpreadValue = (int)(MaxSpreadForGroup - dGap * SpreadDownStep);
            }
            get
            {
                return _SteeringValue;
            }
        }

        /// <summary>Steering最大値</summary>
        public int MaxSteeringValue
        {
            get
            {
                // Steering runs symmetrically around zero. One or two groups allow ±20, three or
                // four allow ±30, and five or six allow ±40, from the six-entry table.
                return ModuleMaxSteeringValue[GroupCount - 1];
            }
        }

        /// <summary>Steering最小値</summary>
        public int MinSteeringValue
        {
            get
            {
                // Negating the same table entry keeps the range symmetric: with GroupCount 5, the
                // slider runs from -40 to 40.
                return -ModuleMaxSteeringValue[GroupCount - 1];
            }
        }

        /// <summary>Spread 変更通知</summary>
        private int _SpreadValue;
        /// <summary>Spread 参照</summary>
        public int SpreadValue
        {
            set
            {
                // This setter does not clamp. The ceiling is enforced only when MaxSpreadValue
                // changes and finds the current spread above it.
                if (_SpreadValue != value)
                {
                    _SpreadValue = value;

                    RaisePropertyChanged(nameof(SpreadValue));
                }
            }
            get
            {
                return _SpreadValue;
            }
        }

        /// <summary>Spread最大値 変更通知</summary>
        private int _MaxSpreadValue;
        /// <summary>Spread最大値 参照</summary>
        public int MaxSpreadValue
        {
            set
            {
                if (_MaxSpreadValue != value)
                {
                    _MaxSpreadValue = value;

                    RaisePropertyChanged(nameof(MaxSpreadValue));

                    // Lowering the ceiling pulls the spread down with it. With spread 60 and a new
                    // maximum of 40, SpreadValue becomes 40. Raising the ceiling never changes the
                    // spread.
                    if (SpreadValue > value)
                    {
                        SpreadValue = value;
                    }
                }
            }
            get
            {
                return _MaxSpreadValue;
            }
        }

        /// <summary>Cm X 変更通知</summary>
        private string _CmX;
        /// <summary>Cm X 参照</summary>
        public string CmX
        {
            set
            {
                // Holds the X coordinate from Coordinate.csv formatted as "0.00". It is empty
                // while a refresh is in progress or after a failed read, and "-" when the file did
                // not hold exactly two numbers.
                if (_CmX != value)
                {
                    _CmX = value;

                    RaisePropertyChanged(nameof(CmX));
                }
            }
            get
            {
                return _CmX;
            }
        }

        /// <summary>Cm Y 変更通知</summary>
        private string _CmY;
        /// <summary>Cm Y 参照</summary>
        public string CmY
        {
            set
            {
                if (_CmY != value)
                {
                    _CmY = value;

                    RaisePropertyChanged(nameof(CmY));
                }
            }
            get
            {
                return _CmY;
            }
        }

        /// <summary>Inch X 変更通知</summary>
        private string _InchX;
        /// <summary>Inch X 参照</summary>
        public string InchX
        {
            set
            {
                // Holds the inches left after whole feet have been taken out of the X distance,
                // rounded to a whole number.
                if (_InchX != value)
                {
                    _InchX = value;

                    RaisePropertyChanged(nameof(InchX));
                }
            }
            get
            {
                return _InchX;
            }
        }

        /// <summary>Inch Y 変更通知</summary>
        private string _InchY;
        /// <summary>Inch Y 参照</summary>
        public string InchY
        {
            set
            {
                if (_InchY != value)
                {
                    _InchY = value;

                    RaisePropertyChanged(nameof(InchY));
                }
            }
            get
            {
                return _InchY;
            }
        }

        /// <summary>Feet X 変更通知</summary>
        private string _FeetX;
        /// <summary>Feet X 参照</summary>
        public string FeetX
        {
            set
            {
                // Holds the whole feet of the X distance, truncated toward zero.
                if (_FeetX != value)
                {
                    _FeetX = value;

                    RaisePropertyChanged(nameof(FeetX));
                }
            }
            get
            {
                return _FeetX;
            }
        }

        /// <summary>Feet Y 変更通知</summary>
        private string _FeetY;
        /// <summary>Feet Y 参照</summary>
        public string FeetY
        {
            set
            {
                if (_FeetY != value)
                {
                    _FeetY = value;

                    RaisePropertyChanged(nameof(FeetY));
                }
            }
            get
            {
                return _FeetY;
            }
        }

        /// <summary>言語切替 表示 変更通知</summary>
        private Visibility _VisibleLang;
        /// <summary>言語切替 表示 参照</summary>
        public Visibility VisibleLang
        {
            set
            {
                if (_VisibleLang != value)
                {
                    _VisibleLang = value;

                    RaisePropertyChanged(nameof(VisibleLang));
                }
            }
            get
            {
                return _VisibleLang;
            }
        }

        /// <summary>水平下降</summary>
        private bool _PositionHorizontal;
        /// <summary>水平下降 参照</summary>
        public bool PositionHorizontal
        {
            set
            {
                // True only for the horizontal top and horizontal bottom mounting positions of the
                // first device; the vertical positions give false.
                if (_PositionHorizontal != value)
                {
                    _PositionHorizontal = value;
                    RaisePropertyChanged();
                }
            }
            get
            {
                return _PositionHorizontal;
            }
        }

        /// <summary>Coordinate表示する</summary>
        private bool _CoordinateVisible;
        /// <summary>Coordinate表示する参照</summary>
        public bool CoordinateVisible
        {
            set
            {
                // Goes true only after UpdateCoordinate reaches the end of a successful read.
                // Every missing folder or file and every line without two fields sets it back to
                // false.
                if (_CoordinateVisible != value)
                {
                    _CoordinateVisible = value;

                    RaisePropertyChanged();
                }
            }
            get
            {
                return _CoordinateVisible;
            }
        }
        /// <summary>CoordinateMeter表示するVisibility</summary>
        private Visibility _CoordinateVisibleMeter;
        /// <summary>CoordinateMeter表示するVisibility参照</summary>
        public Visibility CoordinateVisibleMeter
        {
            set
            {
                // Initialize collapses both unit panels and then makes exactly one visible:
                // feet/inches when DispUnit matches Constant.DispUnitFtIn, meters otherwise.
                if (_CoordinateVisibleMeter != value)
                {
                    _CoordinateVisibleMeter = value;

                    RaisePropertyChanged();
                }
            }
            get
            {
                return _CoordinateVisibleMeter;
            }
        }
        /// <summary>CoordinateFt/In表示するVisibility</summary>
        private Visibility _CoordinateVisibleFtIn;
        /// <summary>CoordinateFt/In表示するVisibility参照</summary>
        public Visibility CoordinateVisibleFtIn
        {
            set
            {
                if (_CoordinateVisibleFtIn != value)
                {
                    _CoordinateVisibleFtIn = value;

                    RaisePropertyChanged();
                }
            }
            get
            {
                return _CoordinateVisibleFtIn;
            }
        }
        /// <summary>Image表示する</summary>
        private bool _ImageVisible;
        /// <summary>Image表示する参照</summary>
        public bool ImageVisible
        {
            set
            {
                // True only after UpdateBeamImage finds both the beam image and the module image
                // on disk.
                if (_ImageVisible != value)
                {
                    _ImageVisible = value;

                    RaisePropertyChanged();
                }
            }
            get
            {
                return _ImageVisible;
            }
        }

        /// <summary>ボトムイメージ</summary>
        private string _ConnectImage = @"..\Resources\dumy.png";
        /// <summary>ボトムイメージ 参照</summary>
        public string ConnectImage
        {
            set
            {
                // Starts as the relative placeholder path. UpdateBeamImage replaces it with an
                // absolute path when the module picture exists, and resets it to the placeholder
                // otherwise.
                if (_ConnectImage != value)
                {
                    _ConnectImage = value;

                    RaisePropertyChanged();
                }
            }
            get
            {
                return _ConnectImage;
            }
        }
        /// <summary>ビームイメージ</summary>
        private string _BeamImage = @"..\Resources\dumy.png";
        /// <summary>ビームイメージ 参照</summary>
        public string BeamImage
        {
            set
            {
                if (_BeamImage != value)
                {
                    // Follows the same rule as ConnectImage, but for the beam-shape picture, whose
                    // name also encodes steering and spread or room depth and type.
                    _BeamImage = value;

                    RaisePropertyChanged();
                }
            }
            get
            {
                return _BeamImage;
            }
        }

        /// <summary>接続台数</summary>
        private string _ConnectNum;
        /// <summary>接続台数2 参照</summary>
        public string ConnectNum
        {
            set
            {
                // Empty for one or two groups. For three to six groups, the shared "3-6" picture
                // needs the count shown, so it becomes the group count followed by a space and the
                // unit text.
                if (_ConnectNum != value)
                {
                    _ConnectNum = value;

                    RaisePropertyChanged();
                }
            }
            get
            {
                return _ConnectNum;
            }
        }

        /// <summary>ラベル縦表示</summary>
        private bool _LabelV;
        /// <summary>ラベル縦表示 参照</summary>
        public bool LabelV
        {
            set
            {
                // True for the two vertical mounting positions and false for the two horizontal
                // ones, in steering-and-spread mode.
                if (_LabelV != value)
                {
                    _LabelV = value;

                    RaisePropertyChanged();
                }
            }
            get
            {
                return _LabelV;
            }
        }
        //==============================================================================

        /// <summary>ビームリバース有効/無効</summary>
        private bool BeamReverse => ChkRadio2 && SteeringValue < 0;

        //==============================================================================

        /// <summary>
        /// ViewModel生成
        /// </summary>
        /// <param name="DeviceManager">デバイス管理クラスインスタンス</param>
        /// <param name="Devices">デバイスリストセット</param>
        /// <param name="MainWindowObj">メインウインドウインスタンス</param>
        /// <param name="WScale">表示倍率</param>
        /// <param name="DispUnit">単位系</param>
        /// <returns>生成ViewModel</returns>
        public static FirWindowViewModel Create(DeviceManagement DeviceManager, List<LA1Device> Devices, double WScale, MainWindow MainWindowObj, int DispUnit)
        {
            // Callers must check for null: the view model is returned only when Initialize reports
            // AUD_SUCCESS. The device read-back is a separate async step in
            // InitializeCommunication.
            FirWindowViewModel ViewModel = new FirWindowViewModel();

            // Initialize builds the commands before it sets any property. The commands capture the
            // Devices and WScale parameters directly.
            if (ViewModel.Initialize(DeviceManager, Devices, WScale, MainWindowObj, DispUnit) != DapiErrorCode.AUD_SUCCESS)
            {
                return null;
            }

            return ViewModel;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="DeviceManager">デバイス管理クラスインスタンス</param>
        /// <param name="Devices">デバイスリストセット</param>
        /// <param name="MainWindowObj">メインウインドウインスタンス</param>
        /// <param name="WScale">表示倍率</param>
        /// <param name="DispUnit">単位系</param>
        /// <returns>DapiErrorCode
        /// 例）
        /// DapiErrorCode.AUD_SUCCESS     ：成功
        /// 
        /// </returns>
        private DapiErrorCode Initialize(DeviceManagement DeviceManager, List<LA1Device> Devices, double WScale, MainWindow MainWindowObj, int DispUnit)
        {
            //Applyボタン
            ButtonApply = new CommandActionObj(async (object x) =>
            {
                //WINDOW FIR
                var Obj = ListViewModel.SearchParentItem<FirWindow>(x as FrameworkElement);
                // The command parameter must be an element inside a FirWindow, which owns the
                // message boxes and the progress window. The same element must also be a Control
                // to take focus back later. If either check fails, the command does nothing and
                // Activity stays untouched.
                if (null == Obj)
                {
                    return;
                }

                //オブジェクト取得
                Control CtlObj = x as Control;
                if (null == CtlObj)
                {
                    return;
                }

                //フォーカスオブジェクト取得
                FocusObj = CtlObj;
                //アクティブを無効を化する
                Activity = false;

                //エラーコードセット
                List<DapiErrorCode> ErrorCodes = new List<DapiErrorCode>();
                //Devicesカウント分作る
                foreach (LA1Device Dev in Devices)
                {
                    // The list is pre-filled to one entry per device because the parallel loop
                    // below writes by index. A List indexer set beyond Count would throw, and
                    // writing by slot avoids concurrent Add calls on a list that is not
                    // thread-safe.
                    ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                }

                //Bank選択
                byte Bank = Constant.Bank1;
                //Bank 1
                if (CurrBank.Equals(Resources.Preset__ + "1"))
                {
                    // The strings match exactly, so "…1" does not match "…10". When CurrBank
                    // matches none of the ten preset strings, Bank stays Bank1.
                    Bank = Constant.Bank1;
                }
                //Bank 2
                if (CurrBank.Equals(Resources.Preset__ + "2"))
                {
                    Bank = Constant.Bank2;
                }
                //Bank 3
                if (CurrBank.Equals(Resources.Preset__ + "3"))
                {
                    Bank = Constant.Bank3;
                }
                //Bank 4
                if (CurrBank.Equals(Resources.Preset__ + "4"))
                {
                    Bank = Constant.Bank4;
                }
                //Bank 5
                if (CurrBank.Equals(Resources.Preset__ + "5"))
                {
                    Bank = Constant.Bank5;
                }
                //Bank 6
                if (CurrBank.Equals(Resources.Preset__ + "6"))
                {
                    Bank = Constant.Bank6;
                }
                //Bank 7
                if (CurrBank.Equals(Resources.Preset__ + "7"))
                {
                    Bank = Constant.Bank7;
                }
                //Bank 8
                if (CurrBank.Equals(Resources.Preset__ + "8"))
                {
                    Bank = Constant.Bank8;
                }
                //Bank 9
                if (CurrBank.Equals(Resources.Preset__ + "9"))
                {
                    Bank = Constant.Bank9;
                }
                //Bank 10
                if (CurrBank.Equals(Resources.Preset__ + "10"))
                {
                    Bank = Constant.Bank10;
                }

                //Bank毎のフォルダ名セット
                foreach (LA1Device Dev in Devices)
                {
                    // The current folder name is stored under this bank on every device before the
                    // switch, whatever mode is selected. funcCombo reads it back for the same
                    // bank.
                    Dev.SetBeamDirectryBank(Bank, FolderName);
                }

                // The bank switch runs synchronous device calls. Task.Run keeps them off the UI
                // thread, and Parallel.ForEach blocks the background task until every device has
                // answered.
                await Task.Run(() =>
                {
                    //ターゲットバンクセット
                    Parallel.ForEach(Devices, (Device, State, Index) =>
                    {
                        // The loop index follows the order of Devices. Each error therefore lands
                        // in the slot the check loop below reads for that device's name.
                        ErrorCodes[(int)Index] = Device.SetTargetBankSync(Bank);
                    });
                });
                //エラーチェック
                List<string> CommunicationNGList = new List<string>();
                // All failing device names go into one message. ResultError ends as the code of
                // the last failing device in list order.
                DapiErrorCode ResultError = DapiErrorCode.AUD_SUCCESS;
                for (int ii = 0; ii < Devices.Count; ii++)
                {
                    //エラーか
                    if (ErrorCodes[ii] != DapiErrorCode.AUD_SUCCESS)
                    {
                        //NG
                        CommunicationNGList.Add(Devices[ii].Dante.DeviceName);
                        ResultError = ErrorCodes[ii];
                    }
                }
                //エラーか
                if (CommunicationNGList.Count > 0)
                {
                    //エラーメッセージ
                    ErrorMessage.ShowCommunicationError(CommunicationNGList, WScale, Obj, ResultError);
                    //アクティブ有効
                    Activity = true;
                    // A bank-switch failure on any device stops Apply before any file is read or
                    // any selection is sent. Devices that did switch stay on the new bank.
                    return;
                }

                //Firデータ作成
                sbyte[] Data = new sbyte[3];

                // Data[0] carries the mode: 0 bypass, 1 user, 2 steering and spread, 3
                // environmental. Data[1] and Data[2] hold steering and spread, or depth and room
                // type. Bypass leaves all three bytes at zero. Coefficients receives one list per
                // file, in channel order.
                List<List<float>> Coefficients = new List<List<float>>();   //コンバージョンクラスで作成されるフィルタの各要素

                //BYPASS
                if (ChkRadio0)
                {
                }
                //USER
                else if (ChkRadio1)
                {
                    //Beam調整フォルダ存在チェック
                    if (!Directory.Exists(FolderName))
                    {
                        //エラーメッセージ
                        ErrorMessage.ShowErrorDataIsIncompatible(WScale, Obj);
                        //アクティブ有効
                        Activity = true;
                        // In user mode the folder is the one picked with ButtonSelect, not the
                        // relative BeamData tree used by the table modes.
                        return;
                    }

                    // A folder that cannot be read or a malformed CSV line is reported like other
                    // bad data instead of escaping the command.
                    try
                    {
                        //ファイルを取得
                        string[] Files_BeamData = Directory.GetFiles(FolderName, "*_??.csv");
                        // The pattern count must equal exactly eight files per group. For example,
                        // GroupCount 3 needs 24 matches, and 23 or 25 rejects the folder.
                        if (Files_BeamData == null || Files_BeamData.Length != GroupCount * 8)
                        {
                            //エラーメッセージ
                            ErrorMessage.ShowErrorSettingConditionsDoNotCorrespondToTheNumberOfGroups(WScale, Obj);
                            //アクティブ有効
                            Activity = true;
                            return;
                        }
                        List<string> Files_SortedFiles_BeamData = new List<string>();
                        // Each channel number is looked up on its own, so the list is in numeric
                        // order. A file ending _2.csv comes before one ending _10.csv, whatever
                        // order the folder listing returns.
                        for (int ii = 1; ii <= GroupCount * 8; ii++)
                        {
                            //ファイルを取得
                            string[] fileData = Directory.GetFiles(FolderName, "*_" + ii.ToString() + ".csv");
                            // Each number must match exactly one file. Two names such as a_3.csv
                            // and b_3.csv, or none at all, count as a group mismatch.
                            if (fileData == null || fileData.Length != 1)
                            {
                                //エラーメッセージ
                                ErrorMessage.ShowErrorSettingConditionsDoNotCorrespondToTheNumberOfGroups(WScale, Obj);
                                //アクティブ有効
                                Activity = true;
                                return;
                            }
                            Files_SortedFiles_BeamData.Add(fileData[0]);
                        }

                        //ファイル存在するだけループ
                        for (int ii = 0; ii < GroupCount * 8; ii++)
                        {
                            if (Files_SortedFiles_BeamData.Count < ii + 1)
                            {
                                //エラーメッセージ
                                ErrorMessage.ShowErrorSettingConditionsDoNotCorrespondToTheNumberOfGroups(WScale, Obj);
                                //アクティブ有効
                                Activity = true;
                                return;
                            }
                            string FileName = Files_SortedFiles_BeamData[ii];

                            //ファイルを開く
                            if (!File.Exists(FileName))
                            {
                                //エラーメッセージ
                                ErrorMessage.ShowErrorSettingConditionsDoNotCorrespondToTheNumberOfGroups(WScale, Obj);
                                //アクティブ有効
                                Activity = true;
                                return;
                            }

                            //ステアリング考慮リスト
                            Coefficients.Add(new List<float>());

                            //テキストフィールとしてオープン
                            using (TextFieldParser Parser = new TextFieldParser(FileName))
                            {
                                //コメントトークン
                                Parser.CommentTokens = new string[] { "#" };
                                //区切り文字
                                Parser.SetDelimiters(new string[] { "," });
                                //フィールドはダブルクォーテーションで囲む
                                Parser.HasFieldsEnclosedInQuotes = true;

                                // Lines starting with "#" are skipped as comments. Every other
                                // record must be a single field, optionally quoted, holding one
                                // coefficient.
                                while (!Parser.EndOfData)
                                {
                                    //フィールド取得
                                    string[] Value = Parser.ReadFields();
                                    //カラム数1ではあらず
                                    if (Value.Length != 1)
                                    {
                                        //エラーメッセージ
                                        ErrorMessage.ShowErrorDataIsIncompatible(WScale, Obj);
                                        //アクティブ有効
                                        Activity = true;
                                        return;
                                    }

                                    //カラム1数字に変換
                                    float FieldCoefficient;
                                    // The value is parsed with Constant.CultureInformation, and
                                    // thousands separators and a trailing sign are allowed. One
                                    // bad line rejects the whole Apply, and nothing is sent to the
                                    // devices.
                                    if (!float.TryParse(Value[0], NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, Constant.CultureInformation, out FieldCoefficient))
                                    {
                                        //エラーメッセージ
                                        ErrorMessage.ShowErrorDataIsIncompatible(WScale, Obj);
                                        //アクティブ有効
                                        Activity = true;
                                        return;
                                    }
                                    //Firデータ再生成
                                    Coefficients[Coefficients.Count - 1].Add(FieldCoefficient);
                                }

                                // Each file must hold exactly 1024 coefficients. Both a short and
                                // a long file reject the data.
                                if (Coefficients[Coefficients.Count - 1].Count != 1024)
                                {
                                    //エラーメッセージ
                                    ErrorMessage.ShowErrorDataIsIncompatible(WScale, Obj);
                                    //アクティブ有効
                                    Activity = true;
                                    return;
                                }
                            }
                        }
                    }
                    catch (System.Exception Ex) when (Ex is IOException || Ex is System.UnauthorizedAccessException || Ex is MalformedLineException)
                    {
                        //エラーメッセージ
                        ErrorMessage.ShowErrorDataIsIncompatible(WScale, Obj);
                        //アクティブ有効
                        Activity = true;
                        return;
                    }

                    //User選択時
                    Data[0] = 1;
                }
                //TARGET
                //Target→ Steering&Spreadに切替
                else if (ChkRadio2)
                {
                    //Beam調整フォルダ存在チェック
                    if (!Directory.Exists(BeamDataFolderName))
                    {
                        //エラーメッセージ
                        ErrorMessage.ShowErrorDataIsIncompatible(WScale, Obj);
                        //アクティブ有効
                        Activity = true;
                        return;
                    }

                    // Checking each level separately reports a missing BeamData root, Beamforming
                    // folder, group folder or steering folder. All four give the same
                    // incompatible-data message.
                    if (!Directory.Exists(BeamAjustmentFolderName))
                    {
                        //エラーメッセージ
                        ErrorMessage.ShowErrorDataIsIncompatible(WScale, Obj);
                        //アクティブ有効
                        Activity = true;
                        return;
                    }
                    // Paths are relative to the process's current directory. For 3 groups this
                    // gives BeamData\Beamforming\3module.
                    string DirectionPath = BeamAjustmentFolderName + "\\" + GroupCount.ToString() + ModuleFolderName;
                    if (!Directory.Exists(DirectionPath))
                    {
                        //エラーメッセージ
                        ErrorMessage.ShowErrorDataIsIncompatible(WScale, Obj);
                        //アクティブ有効
                        Activity = true;
                        return;
                    }
                    // BeamReverse holds when steering mode is on and steering is negative. The
                    // table has folders only for the positive side: steering -10 with spread 20
                    // and 3 groups reads ...\3module\3_10_20, the mirror of +10.
                    if (BeamReverse)
                    {
                        DirectionPath += "\\" + GroupCount.ToString() + "_" + (-SteeringValue).ToString() + "_" + SpreadValue.ToString();
                    }
                    else
                    {
                        DirectionPath += "\\" + GroupCount.ToString() + "_" + SteeringValue.ToString() + "_" + SpreadValue.ToString();
                    }
                    // The folder must contain files named 1.csv to N.csv, where N is GroupCount ×
                    // 8. A missing number is reported as a group-count mismatch, not as bad data.
                    if (!Directory.Exists(DirectionPath))
                    {
                        //エラーメッセージ
                        ErrorMessage.ShowErrorDataIsIncompatible(WScale, Obj);
                        //アクティブ有効
                        Activity = true;
                        return;
                    }

                    //ファイル存在するだけループ
                    for (int ii = 1; ii <= GroupCount * 8; ii++)
                    {
                        //ファイル名そろえる
                        string FileName = DirectionPath + "\\" + ii.ToString() + ".csv";

                        //ファイルを開く
                        if (!File.Exists(FileName))
                        {
                            //エラーメッセージ
                            ErrorMessage.ShowErrorSettingConditionsDoNotCorrespondToTheNumberOfGroups(WScale, Obj);
                            //アクティブ有効
                            Activity = true;
                            return;
                        }

                        //ステアリング考慮リスト
                        Coefficients.Add(new List<float>());

                        //テキストフィールとしてオープン
                        using (TextFieldParser Parser = new TextFieldParser(FileName))
                        {
                            //コメントトークン
                            Parser.CommentTokens = new string[] { "#" };
                            //区切り文字
                            Parser.SetDelimiters(new string[] { "," });
                            //フィールドはダブルクォーテーションで囲む
                            Parser.HasFieldsEnclosedInQuotes = true;

                            // These files follow the same record rules as the user branch: "#"
                            // lines are skipped, and each record must be one numeric field.
                            while (!Parser.EndOfData)
                            {
                                //フィールド取得
                                string[] Value = Parser.ReadFields();
                                //カラム数1ではあらず
                                if (Value.Length != 1)
                                {
                                    //エラーメッセージ
                                    ErrorMessage.ShowErrorDataIsIncompatible(WScale, Obj);
                                    //アクティブ有効
                                    Activity = true;
                                    return;
                                }

                                //カラム1数字に変換
                                float FieldCoefficient;
                                if (!float.TryParse(Value[0], NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, Constant.CultureInformation, out FieldCoefficient))
                                {
                                    //エラーメッセージ
                                    ErrorMessage.ShowErrorDataIsIncompatible(WScale, Obj);
                                    //アクティブ有効
                                    Activity = true;
                                    return;
                                }
                                //Firデータ再生成
                                Coefficients[Coefficients.Count - 1].Add(FieldCoefficient);
                            }

                            // Each table file must also hold exactly 1024 values.
                            if (Coefficients[Coefficients.Count - 1].Count != 1024)
                            {
                                //エラーメッセージ
                                ErrorMessage.ShowErrorDataIsIncompatible(WScale, Obj);
                                //アクティブ有効
                                Activity = true;
                                return;
                            }
                        }
                    }

                    if (BeamReverse)
                    {
                        // For a negative steering value the positive-side files are mirrored by
                        // reversing channel order. With 2 groups, the coefficients of 16.csv go to
                        // the first channel and 1.csv to the last.
                        Coefficients.Reverse();
                    }

                    //Target選択時
                    Data[0] = 2;
                    // The signed steering is sent even when the mirrored folder was read. The
                    // table limits of ±40 steering and 90 spread fit the sbyte range.
                    Data[1] = (sbyte)SteeringValue;
                    Data[2] = (sbyte)SpreadValue;
                }
                //Environmental
                else if (ChkRadio3)
                {
                    //Beam調整フォルダ存在チェック
                    if (!Directory.Exists(BeamDataFolderName))
                    {
                        //エラーメッセージ
                        ErrorMessage.ShowErrorDataIsIncompatible(WScale, Obj);
                        //アクティブ有効
                        Activity = true;
                        return;
                    }

                    if (!Directory.Exists(EnvironmentalFolderName))
                    {
                        //エラーメッセージ
                        ErrorMessage.ShowErrorDataIsIncompatible(WScale, Obj);
                        //アクティブ有効
                        Activity = true;
                        return;
                    }

                    // For 2 groups the path starts BeamData\Room_setting\2module. The depth and
                    // type segments below extend the last part, for example to 2_Medium_Slant.
                    string DirectionPath = EnvironmentalFolderName + "\\" + GroupCount.ToString() + ModuleFolderName;
                    if (!Directory.Exists(DirectionPath))
                    {
                        //エラーメッセージ
                        ErrorMessage.ShowErrorDataIsIncompatible(WScale, Obj);
                        //アクティブ有効
                        Activity = true;
                        return;
                    }
                    DirectionPath += "\\" + GroupCount.ToString();
                    //Environmental選択時
                    Data[0] = 3;
                    // Depth is coded Large 0, Mid 1, Small 2. If no depth flag is true, Data[1]
                    // stays 0 and the folder name has no depth segment.
                    if (ChkDepth_Large)
                    {
                        Data[1] = 0;    //Large
                        DirectionPath += "_" + LargeFolderName;
                    }
                    else if (ChkDepth_Mid)
                    {
                        Data[1] = 1;    //Mid
                        DirectionPath += "_" + MediumFolderName;
                    }
                    else if (ChkDepth_Small)
                    {
                        Data[1] = 2;    //Small
                        DirectionPath += "_" + SmallFolderName;
                    }

                    // Room type is coded Flat 0, Slant 1. With no type flag set, Data[2] stays 0
                    // and no type segment is appended.
                    if (ChkType_Flat)
                    {
                        Data[2] = 0;    //Flat
                        DirectionPath += "_" + FlatFolderName;
                    }
                    else if (ChkType_Sloped)
                    {
                        Data[2] = 1;    //Slant
                        DirectionPath += "_" + SlantFolderName;
                    }
                    // The folder is checked only after both segments are appended, so any
                    // depth/type combination without a folder is rejected here.
                    if (!Directory.Exists(DirectionPath))
                    {
                        //エラーメッセージ
                        ErrorMessage.ShowErrorDataIsIncompatible(WScale, Obj);
                        //アクティブ有効
                        Activity = true;
                        return;
                    }

                    //ファイル存在するだけループ
                    for (int ii = 1; ii <= GroupCount * 8; ii++)
                    {
                        //ファイル名そろえる
                        string FileName = DirectionPath + "\\" + ii.ToString() + ".csv";

                        //ファイルを開く
                        if (!File.Exists(FileName))
                        {
                            //エラーメッセージ
                            ErrorMessage.ShowErrorSettingConditionsDoNotCorrespondToTheNumberOfGroups(WScale, Obj);
                            //アクティブ有効
                            Activity = true;
                            return;
                        }

                        //ステアリング考慮リスト
                        Coefficients.Add(new List<float>());

                        //テキストフィールとしてオープン
                        using (TextFieldParser Parser = new TextFieldParser(FileName))
                        {
                            //コメントトークン
                            Parser.CommentTokens = new string[] { "#" };
                            //区切り文字
                            Parser.SetDelimiters(new string[] { "," });
                            //フィールドはダブルクォーテーションで囲む
                            Parser.HasFieldsEnclosedInQuotes = true;

                            // Each environmental file is parsed with the same one-field,
                            // culture-aware rules and must hold exactly 1024 values.
                            while (!Parser.EndOfData)
                            {
                                //フィールド取得
                                string[] Value = Parser.ReadFields();
                                //カラム数1ではあらず
                                if (Value.Length != 1)
                                {
                                    //エラーメッセージ
                                    ErrorMessage.ShowErrorDataIsIncompatible(WScale, Obj);
                                    //アクティブ有効
                                    Activity = true;
                                    return;
                                }

                                //カラム1数字に変換
                                float FieldCoefficient;
                                if (!float.TryParse(Value[0], NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, Constant.CultureInformation, out FieldCoefficient))
                                {
                                    //エラーメッセージ
                                    ErrorMessage.ShowErrorDataIsIncompatible(WScale, Obj);
                                    //アクティブ有効
                                    Activity = true;
                                    return;
                                }
                                //Firデータ再生成
                                Coefficients[Coefficients.Count - 1].Add(FieldCoefficient);
                            }

                            if (Coefficients[Coefficients.Count - 1].Count != 1024)
                            {
                                //エラーメッセージ
                                ErrorMessage.ShowErrorDataIsIncompatible(WScale, Obj);
                                //アクティブ有効
                                Activity = true;
                                return;
                            }
                        }
                    }
                }

                //Firファイルは何を選択されていなければ処理しない
                if (ChkRadio0 || ChkRadio1 || ChkRadio2 || ChkRadio3)
                {
                    //エラーコードセット
                    ErrorCodes.Clear();
                    // The list still holds the bank-switch results, so it is cleared and refilled
                    // to one slot per device before the second parallel write by index.
                    foreach (LA1Device Dev in Devices)
                    {
                        ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                    }

                    // Every device receives the same three-byte array. The parallel calls only
                    // read it, because Data is not changed after the mode branches.
                    await Task.Run(() =>
                    {
                        //通知IDとデータ
                        Parallel.ForEach(Devices, (Device, State, Index) =>
                        {
                            // Results land at the device's list index, in the same order as
                            // Devices, for the name lookup below.
                            ErrorCodes[(int)Index] = Device.Dante.SetVendorFIRSelect(Data);
                        });
                    });

                    //エラーチェック
                    CommunicationNGList = new List<string>();
                    // The bank-step variables are reused. ResultError again ends as the last
                    // failing device's code.
                    ResultError = DapiErrorCode.AUD_SUCCESS;
                    for (int ii = 0; ii < Devices.Count; ii++)
                    {
                        //エラーか
                        if (ErrorCodes[ii] != DapiErrorCode.AUD_SUCCESS)
                        {
                            //NG
                            CommunicationNGList.Add(Devices[ii].Dante.DeviceName);
                            ResultError = ErrorCodes[ii];
                        }
                    }
                    //エラーか
                    if (CommunicationNGList.Count > 0)
                    {
                        //エラーメッセージ
                        ErrorMessage.ShowCommunicationError(CommunicationNGList, WScale, Obj, ResultError);
                        //アクティブ有効
                        Activity = true;
                        // If any device rejects the selection, the progress window is not opened
                        // and the coefficients are not sent.
                        return;
                    }

                    //進行中画面表示
                    if (!ChkRadio0)
                    {
                        // Bypass sends only the selection bytes. The other modes hand the devices
                        // and their coefficient lists to the progress window. In user mode with
                        // files, and in both table modes, the list holds GroupCount × 8 entries.
                        var WindowObj = new FirProgressWindow(Devices, Coefficients, WScale)
                        {
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            Owner = Obj
                        };
                        // ShowDialog is modal, so this handler waits until the progress window
                        // closes. Only then does Activity turn back on, which returns focus to the
                        // Apply button.
                        WindowObj.ShowDialog();
                    }
                }
                //アクティブ有効
                Activity = true;
            });

            //フォルダ選択ボタン
            ButtonSelect = new CommandActionWindow((Window x) =>
            {
                //ダイアログ
                using (CommonOpenFileDialog Dialog = new CommonOpenFileDialog())
                {
                    // Only a folder can be picked. Its full path becomes FolderName, the source
                    // for user mode.
                    Dialog.Title = Resources.Select_Folder;
                    Dialog.IsFolderPicker = true;
                    // On cancel or close, FolderName keeps its previous value.
                    if (Dialog.ShowDialog(x) != CommonFileDialogResult.Ok)
                    {
                        return;
                    }
                    //フォルダ名
                    FolderName = Dialog.FileName;
                }
            });

            //Cancelボタン
            ButtonCancel = new CommandActionWindow((Window x) =>
            {
                // Cancel closes the window passed as the command parameter and sends nothing to
                // the devices.
                x.Close();
            });

            //Steering
            funcSteering = new CommandActionObj((object x) =>
            {
                // Steering affects the target point and image only in steering-and-spread mode.
                // The environmental data does not depend on it, so other modes skip the refresh.
                if (ChkRadio2)
                {
                    UpdateCoordinate();
                    UpdateBeamImage();
                }
            });

            //Spread
            funcSpread = new CommandActionObj((object x) =>
            {
                // Spread has the same effect as steering on the folder and image names, so it
                // triggers the same refresh only in steering mode.
                if (ChkRadio2)
                {
                    UpdateCoordinate();
                    UpdateBeamImage();
                }
            });

            //Combo
            funcCombo = new CommandActionObj(async (object x) =>
            {
                //WINDOW FIR
                var Obj = ListViewModel.SearchParentItem<FirWindow>(x as FrameworkElement);
                // funcCombo runs when the bank changes. It uses the same FirWindow and Control
                // lookup as Apply, and does nothing if either is missing.
                if (null == Obj)
                {
                    return;
                }
                //オブジェクト取得
                Control CtlObj = x as Control;
                if (null == CtlObj)
                {
                    return;
                }

                //フォーカスオブジェクト取得
                FocusObj = CtlObj;

                //アクティブを無効を化する
                Activity = false;

                //エラーコードセット
                List<DapiErrorCode> ErrorCodes = new List<DapiErrorCode>();
                //Devicesカウント分作る
                foreach (LA1Device Dev in Devices)
                {
                    // The list is pre-filled for the same reason as in Apply: the parallel bank
                    // switch writes results by device index.
                    ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
                }

                //Bank選択
                byte Bank = Constant.Bank1;
                //Bank 1
                if (CurrBank.Equals(Resources.Preset__ + "1"))
                {
                    // The bank is chosen from CurrBank with the same exact-string mapping as
                    // Apply, and falls back to Bank1 when nothing matches.
                    Bank = Constant.Bank1;
                }
                //Bank 2
                if (CurrBank.Equals(Resources.Preset__ + "2"))
                {
                    Bank = Constant.Bank2;
                }
                //Bank 3
                if (CurrBank.Equals(Resources.Preset__ + "3"))
                {
                    Bank = Constant.Bank3;
                }
                //Bank 4
                if (CurrBank.Equals(Resources.Preset__ + "4"))
                {
                    Bank = Constant.Bank4;
                }
                //Bank 5
                if (CurrBank.Equals(Resources.Preset__ + "5"))
                {
                    Bank = Constant.Bank5;
                }
                //Bank 6
                if (CurrBank.Equals(Resources.Preset__ + "6"))
                {
                    Bank = Constant.Bank6;
                }
                //Bank 7
                if (CurrBank.Equals(Resources.Preset__ + "7"))
                {
                    Bank = Constant.Bank7;
                }
                //Bank 8
                if (CurrBank.Equals(Resources.Preset__ + "8"))
                {
                    Bank = Constant.Bank8;
                }
                //Bank 9
                if (CurrBank.Equals(Resources.Preset__ + "9"))
                {
                    Bank = Constant.Bank9;
                }
                //Bank 10
                if (CurrBank.Equals(Resources.Preset__ + "10"))
                {
                    Bank = Constant.Bank10;
                }
                // Unlike Apply, this path stores no folder name first. It only switches every
                // device to the newly chosen bank.
                await Task.Run(() =>
                {
                    //ターゲットバンクセット
                    Parallel.ForEach(Devices, (Device, State, Index) =>
                    {
                        ErrorCodes[(int)Index] = Device.SetTargetBankSync(Bank);
                    });
                });
                //エラーチェック
                List<string> CommunicationNGList = new List<string>();
                // Failures are collected as in Apply, with ResultError holding the last failing
                // device's code.
                DapiErrorCode ResultError = DapiErrorCode.AUD_SUCCESS;
                for (int ii = 0; ii < Devices.Count; ii++)
                {
                    //エラーか
                    if (ErrorCodes[ii] != DapiErrorCode.AUD_SUCCESS)
                    {
                        //NG
                        CommunicationNGList.Add(Devices[ii].Dante.DeviceName);
                        // The message is shown, but the handler goes on to read the settings back
                        // instead of returning.
                        ResultError = ErrorCodes[ii];
                    }
                }
                //エラーか
                if (CommunicationNGList.Count > 0)
                {
                    //エラーメッセージ
                    ErrorMessage.ShowCommunicationError(CommunicationNGList, WScale, Obj, ResultError);
                }

                //Bank切り替え時Device読み込み
                DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;

                //表示データ取得
                sbyte[] Data = new sbyte[5];
                await Task.Run(() =>
                {
                    // Only the first device is read back. Its 5 bytes are mode, steering, spread,
                    // depth and type. Here a bank-switch failure does not stop the read, and a
                    // read failure leaves the displayed settings as they were.
                    ErrorCode = Devices[0].Dante.GetVendorFIRSelect(Data);
                });
                //エラーか
                if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    //エラーメッセージ
                    ErrorMessage.ShowCommunicationError(new List<string>() { Devices[0].Dante.DeviceName }, WScale, Obj, ErrorCode);
                    // Even when the read fails, the folder text follows the bank just chosen,
                    // using the name stored for it on the first device.
                    FolderName = Devices[0].GetBeamDirectryBank(Bank);
                    //アクティブ有効
                    Activity = true;
                    return;
                }

                //Steering set
                SteeringValue = Data[1];
                //Spread set
                SpreadValue = Data[2];

                //Select Radio Btn

                //Byass
                if (Data[0] == 0)
                {
                    // Read-back flags are only ever set to true, and only ChkRadio2 and ChkRadio3
                    // clear each other. A mode byte outside 0 to 3 leaves every mode flag as it
                    // was.
                    ChkRadio0 = true;
                }
                //User
                else if (Data[0] == 1)
                {
                    ChkRadio1 = true;
                }
                else if (Data[0] == 2)
                {
                    ChkRadio2 = true;
                }
                else if (Data[0] == 3)
                {
                    ChkRadio3 = true;
                }

                //Select Checkbox

                //Large
                if (Data[3] == 0)
                {
                    // The depth byte is applied the same way. Values other than 0, 1 or 2 change
                    // nothing, and the sibling depth flags are not cleared here.
                    ChkDepth_Large = true;
                }
                //Mid
                else if (Data[3] == 1)
                {
                    ChkDepth_Mid = true;
                }
                //Small
                else if (Data[3] == 2)
                {
                    ChkDepth_Small = true;
                }

                //Falt
                if (Data[4] == 0)
                {
                    // The type byte maps 0 to Flat and 1 to Sloped. Any other value leaves both
                    // flags unchanged.
                    ChkType_Flat = true;
                }
                //Sloped
                else if (Data[4] == 1)
                {
                    ChkType_Sloped = true;
                }

                //Cm-Inch Update
                UpdateCoordinate();

                //Beam Image Update
                UpdateBeamImage();

                // The explicit refresh calls above cover the case where the mode flag did not
                // change: the flag setters run their own refresh only on a change to true.
                FolderName = Devices[0].GetBeamDirectryBank(Bank);

                //アクティブを有効にして終わりにする
                Activity = true;
            });

            // Processing stays true until InitializeCommunication finishes and clears it.
            Processing = true;

            //プロパティ初期化
            this.DeviceManager = DeviceManager;
            // This list is shared with every command built above. Its order defines the index used
            // for every error slot and device name.
            this.Devices = Devices;
            // GroupCount must be set before the SteeringValue assignment below. That setter
            // indexes ModuleMaxSpreadValue[GroupCount - 1], which would be -1 at the default 0 and
            // throw. Four devices, for example, give steering ±30 and a spread ceiling of 70.
            GroupCount = Devices.Count;
            this.WScale = WScale;
            // The window starts enabled with no pending focus target.
            Activity = true;
            FocusObj = null;

            // Both unit panels are collapsed first, so exactly one ends up visible, whichever
            // branch runs.
            CoordinateVisibleMeter = Visibility.Collapsed;
            CoordinateVisibleFtIn = Visibility.Collapsed;
            //Feet/Inch表示
            if (DispUnit == Constant.DispUnitFtIn)
            {
                CoordinateVisibleFtIn = Visibility.Visible;
            }
            else
            {
                CoordinateVisibleMeter = Visibility.Visible;
            }

            // The ten entries sit at indexes 0 to 9. The code below indexes this list with the
            // first device's CurrentBank, which must therefore fall in that range.
            CurrBanks = new ObservableCollection<string>()
            {
                Resources.Preset__ + "1",
                Resources.Preset__ + "2",
                Resources.Preset__ + "3",
                Resources.Preset__ + "4",
                Resources.Preset__ + "5",
                Resources.Preset__ + "6",
                Resources.Preset__ + "7",
                Resources.Preset__ + "8",
                Resources.Preset__ + "9",
                Resources.Preset__ + "10"
            };
            // A first value is set so the combo box has a selection before the device's current
            // bank is looked up below.
            CurrBank = Resources.Preset__ + "1";

            //Depth
            ChkDepth_Large = true;
            // Environmental mode is still off here, so these depth and type assignments only store
            // the value and do not start a file refresh.
            ChkDepth_Mid = false;
            ChkDepth_Small = false;

            //Type
            ChkType_Flat = true;
            ChkType_Sloped = false;

            //Steering
            SteeringValue = 0;

            //Spread
            SpreadValue = 0;

            //設置位置 水平（上/下）
            if (Devices[0].SetPosition == Constant.PositionHorizontalTop || Devices[0].SetPosition == Constant.PositionHorizontalBottom)
            {
                // Only the first device's mounting position is read, so the whole group is treated
                // as mounted the same way.
                PositionHorizontal = true;
            }
            else
            {
                PositionHorizontal = false;
            }

            //表示データ取得
            CurrBank = CurrBanks[Devices[0].CurrentBank];
            // The first device's CurrentBank selects both the combo text and the stored folder.
            // Setting CurrBank here does not run funcCombo or switch any device.
            FolderName = Devices[0].GetBeamDirectryBank(Devices[0].CurrentBank);

            // All initialization paths that return reach this line, so Create yields an instance
            // unless something above throws.
            return DapiErrorCode.AUD_SUCCESS;
        }

        /// <summary>
        /// 通信初期化
        /// </summary>
        /// <param name="WindowObj">FIRウインドウインスタンス</param>
        /// <returns>DapiErrorCode
        /// 例）
        /// DapiErrorCode.AUD_SUCCESS   ：成功
        /// 
        /// </returns>
        public async Task<DapiErrorCode> InitializeCommunication(Window WindowObj)
        {
            // This must run after Create, with the window that owns the error messages. It moves
            // every device to the first device's current bank and then reads that bank's selection
            // back.
            Processing = true;

            //エラーコード
            DapiErrorCode ErrorCode = DapiErrorCode.AUD_SUCCESS;

            //エラーコードセット
            List<DapiErrorCode> ErrorCodes = new List<DapiErrorCode>();
            //Devicesカウント分作る
            foreach (LA1Device Dev in Devices)
            {
                ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
            }

            // The bank switch runs off the UI thread, and each device reports into its own
            // pre-sized slot, as in Apply.
            await Task.Run(() =>
            {
                //ターゲットバンクセット
                Parallel.ForEach(Devices, (Device, State, Index) =>
                {
                    // Every device is moved to the first device's CurrentBank, so the group starts
                    // on one common bank.
                    ErrorCodes[(int)Index] = Device.SetTargetBankSync(Devices[0].CurrentBank);
                });
            });

            //エラーチェック
            List<string> CommunicationNGList = new List<string>();
            DapiErrorCode ResultError = DapiErrorCode.AUD_SUCCESS;
            for (int ii = 0; ii < Devices.Count; ii++)
            {
                //エラーか
                if (ErrorCodes[ii] != DapiErrorCode.AUD_SUCCESS)
                {
                    //NG
                    CommunicationNGList.Add(Devices[ii].Dante.DeviceName);
                    ResultError = ErrorCodes[ii];
                    // ErrorCode keeps the last failing device's code, and the check below skips
                    // the read-back when any device failed.
                    ErrorCode = ErrorCodes[ii];
                }
            }
            //エラーか
            if (CommunicationNGList.Count > 0)
            {
                //エラーメッセージ
                ErrorMessage.ShowCommunicationError(CommunicationNGList, WScale, WindowObj, ResultError);
            }

            //エラーがないか
            if (ErrorCode == DapiErrorCode.AUD_SUCCESS)
            {
                //表示データ取得
                sbyte[] Data = new sbyte[5];
                await Task.Run(() =>
                {
                    // Only the first device is read. Its five bytes fill the steering, spread,
                    // mode, depth and type settings below.
                    ErrorCode = Devices[0].Dante.GetVendorFIRSelect(Data);
                });

                //エラーか
                if (ErrorCode != DapiErrorCode.AUD_SUCCESS)
                {
                    //エラーメッセージ
                    ErrorMessage.ShowCommunicationError(new List<string>() { Devices[0].Dante.DeviceName }, WScale, WindowObj, ErrorCode);
                }
                else
                {
                    //Steering set
                    SteeringValue = Data[1];
                    //Spread set
                    SpreadValue = Data[2];

                    //Select Radio Btn

                    //Byass
                    if (Data[0] == 0)
                    {
                        // The same mapping as funcCombo applies here: flags are only set to true,
                        // and unknown byte values change nothing.
                        ChkRadio0 = true;
                    }
                    //User
                    else if (Data[0] == 1)
                    {
                        ChkRadio1 = true;
                    }
                    else if (Data[0] == 2)
                    {
                        ChkRadio2 = true;
                    }
                    else if (Data[0] == 3)
                    {
                        ChkRadio3 = true;
                    }

                    //Select Checkbox

                    //Large
                    if (Data[3] == 0)
                    {
                        // A depth byte of 0, 1 or 2 selects Large, Mid or Small. The other depth
                        // flags keep their values.
                        ChkDepth_Large = true;
                    }
                    //Mid
                    else if (Data[3] == 1)
                    {
                        ChkDepth_Mid = true;
                    }
                    //Small
                    else if (Data[3] == 2)
                    {
                        ChkDepth_Small = true;
                    }

                    //Falt
                    if (Data[4] == 0)
                    {
                        // A type byte of 0 or 1 selects Flat or Sloped. Other values leave both
                        // type flags as they were.
                        ChkType_Flat = true;
                    }
                    //Sloped
                    else if (Data[4] == 1)
                    {
                        ChkType_Sloped = true;
                    }
                }
            }

            // Processing is cleared on every path, including bank and read failures. The returned
            // code tells the caller whether the read-back happened and succeeded.
            Processing = false;

            // Returns AUD_SUCCESS only when every bank switch and the read-back succeeded.
            // Otherwise it returns the last error seen.
            return ErrorCode;
        }

        /// <summary>
        /// 座標更新処理
        /// </summary>
        private void UpdateCoordinate()
        {
            //Combo
            if (ChkRadio2 || ChkRadio3)
            {
                //リセット
                CmX = string.Empty;
                // The six texts are blanked before any check, so every early exit that hides the
                // panel leaves them empty rather than showing stale values.
                FeetX = string.Empty;
                InchX = string.Empty;
                CmY = string.Empty;
                FeetY = string.Empty;
                InchY = string.Empty;

                //ビームフォルダーの存在チェック
                if (!Directory.Exists(BeamDataFolderName))
                {
                    //Inputファイルがない場合はNUll
                    CoordinateVisible = false;
                    // Without the BeamData root no target point can be read, in either table mode.
                    return;
                }

                //Steering
                string DirectionPath;
                // The folder is chosen exactly as Apply chooses it, so the displayed target point
                // comes from the same table entry that Apply would send.
                if (ChkRadio2)
                {
                    //Beam調整フォルダー
                    if (!Directory.Exists(BeamAjustmentFolderName))
                    {
                        //Inputファイルがない場合はNUll
                        CoordinateVisible = false;
                        return;
                    }

                    //Group
                    DirectionPath = BeamAjustmentFolderName + "\\" + GroupCount.ToString() + ModuleFolderName;

                    if (!Directory.Exists(DirectionPath))
                    {
                        //Inputファイルがない場合はNUll
                        CoordinateVisible = false;
                        return;
                    }

                    //Beam frame
                    if (BeamReverse)
                    {
                        // A negative steering value reads the mirrored positive folder. The Y
                        // value is negated further down so the display matches the requested side.
                        DirectionPath = DirectionPath + "\\" + GroupCount.ToString() + "_" + (-SteeringValue).ToString() + "_" + SpreadValue.ToString();
                    }
                    else
                    {
                        DirectionPath = DirectionPath + "\\" + GroupCount.ToString() + "_" + SteeringValue.ToString() + "_" + SpreadValue.ToString();
                    }
                    if (!Directory.Exists(DirectionPath))
                    {
                        //Inputファイルがない場合はNUll
                        CoordinateVisible = false;
                        return;
                    }
                }
                //Environmental
                else
                {
                    //Beam調整フォルダー
                    if (!Directory.Exists(EnvironmentalFolderName))
                    {
                        //Inputファイルがない場合はNUll
                        CoordinateVisible = false;
                        return;
                    }

                    //Group
                    DirectionPath = EnvironmentalFolderName + "\\" + GroupCount.ToString() + ModuleFolderName;

                    if (!Directory.Exists(DirectionPath))
                    {
                        //Inputファイルがない場合はNUll
                        CoordinateVisible = false;
                        return;
                    }

                    //Beam frame
                    DirectionPath = DirectionPath + "\\" + GroupCount.ToString();
                    // The depth and type segments are appended with the same precedence as Apply,
                    // with Large before Mid before Small and Flat before Sloped.
                    if (ChkDepth_Large)
                    {
                        DirectionPath += "_" + LargeFolderName;
                    }
                    else if (ChkDepth_Mid)
                    {
                        DirectionPath += "_" + MediumFolderName;
                    }
                    else if (ChkDepth_Small)
                    {
                        DirectionPath += "_" + SmallFolderName;
                    }

                    if (ChkType_Flat)
                    {
                        DirectionPath += "_" + FlatFolderName;
                    }
                    else if (ChkType_Sloped)
                    {
                        DirectionPath += "_" + SlantFolderName;
                    }
                }

                //座標ファイルの存在チェック
                string FileName = DirectionPath + "\\" + CoordinateFileName;
                // The target point lives in Coordinate.csv beside the coefficient files of the
                // chosen table entry.
                if (!File.Exists(FileName))
                {
                    //座標ファイルがない場合はNUll
                    CoordinateVisible = false;
                    return;
                }
                //座標読込

                List<double> XYList = new List<double>();

                //テキストフィールドとしてオープン
                using (TextFieldParser XYParser = new TextFieldParser(FileName))
                {
                    //コメントトークン
                    XYParser.CommentTokens = new string[] { "#" };
                    //区切り文字
                    XYParser.SetDelimiters(new string[] { "," });
                    //フィールドはダブルクォーテーションで囲む
                    XYParser.HasFieldsEnclosedInQuotes = true;

                    // Every non-comment record must have exactly two fields. One record with a
                    // different field count hides the panel at once.
                    while (!XYParser.EndOfData)
                    {
                        //フィールド取得
                        string[] Value = XYParser.ReadFields();
                        //カラム数2ではあらず
                        if (Value.Length != 2)
                        {
                            //ファイル不正かもしれない
                            CoordinateVisible = false;
                            return;
                        }

                        //カラム1、2数字に変換
                        double FieldXY;
                        foreach (string Field in Value)
                        {
                            // A field that does not parse is skipped without an error. The check
                            // below then catches the wrong count.
                            if (double.TryParse(Field, NumberStyles.Float | NumberStyles.AllowThousands | NumberStyles.AllowTrailingSign, Constant.CultureInformation, out FieldXY))
                            {
                                //XYリストに追加
                                XYList.Add(FieldXY);
                            }
                        }
                    }
                    //Inputデータ全てが設定できているか
                    if (XYList.Count != 2)
                    {
                        //ファイル不正かもしれない
                        CmX = "-";
                        // The dashes mark unreadable data. The panel is still made visible below,
                        // unlike the missing-file case.
                        FeetX = "-";
                        InchX = "-";
                        CmY = "-";
                        FeetY = "-";
                        InchY = "-";
                    }
                    else
                    {
                        // The metre value is shown with two decimals. For X = 1.5 this gives
                        // "1.50", and 1.5 × 39.3701 = 59.06 inches goes on to the feet split.
                        CmX = XYList[0].ToString("0.00", Constant.CultureInformation);
                        //X
                        double TotalInch = XYList[0] * MeterToInch;
                        // The int cast truncates toward zero. 59.06 inches gives 4 feet and leaves
                        // 11.06, shown as 11 inches. For -59.06 inches the result is -4 feet and
                        // -11 inches, so both parts carry the sign.
                        int Feet = (int)(TotalInch / FeetToInch);
                        TotalInch = TotalInch - (Feet * FeetToInch);
                        FeetX = Feet.ToString(Constant.CultureInformation);
                        // Math.Round uses its default midpoint-to-even rule, so a remainder of
                        // exactly 2.5 shows as 2.
                        InchX = System.Math.Round(TotalInch).ToString(Constant.CultureInformation);
                        if (BeamReverse)
                        {
                            // Negating Y for a mirrored beam turns the positive-side table point
                            // into the point for the requested negative steering. X is used as
                            // stored.
                            CmY = (-XYList[1]).ToString("0.00", Constant.CultureInformation);
                            //Y
                            TotalInch = -XYList[1] * MeterToInch;
                            Feet = (int)(TotalInch / FeetToInch);
                            TotalInch = TotalInch - (Feet * FeetToInch);
                            FeetY = Feet.ToString(Constant.CultureInformation);
                            InchY = System.Math.Round(TotalInch).ToString(Constant.CultureInformation);
                        }
                        else
                        {
                            CmY = XYList[1].ToString("0.00", Constant.CultureInformation);
                            //Y
                            TotalInch = XYList[1] * MeterToInch;
                            Feet = (int)(TotalInch / FeetToInch);
                            TotalInch = TotalInch - (Feet * FeetToInch);
                            FeetY = Feet.ToString(Constant.CultureInformation);
                            InchY = System.Math.Round(TotalInch).ToString(Constant.CultureInformation);
                        }
                    }

                }

                //Cm-Inch表示
                CoordinateVisible = true;

            }
            else
            {
                //Cmを表示しない
                CoordinateVisible = false;
            }
        }
        /// <summary>
        /// Beam Image更新
        /// </summary>
        private void UpdateBeamImage()
        {
            // Pictures exist only for the two table modes. Bypass and user mode fall through to
            // the placeholder branch at the end.
            if (ChkRadio2 || ChkRadio3)
            {
                //画像ファイルの存在チェック
                if (!Directory.Exists(BeamImageFolderName))
                {
                    //イメージデフォルト
                    ConnectImage = "..\\Resources\\dumy.png";
                    // Without the image folder every picture falls back to the placeholder and the
                    // vertical-label flag is cleared.
                    BeamImage = "..\\Resources\\dumy.png";
                    ConnectNum = "";
                    LabelV = false;
                    ImageVisible = false;
                    return;
                }

                //ビーム画像ファイル作成
                string ImageFileName;
                string ConnectImageFileName;
                if (ChkRadio2)
                {
                    ImageFileName = BeamImageFolderName + @"\beam_ss_";
                    ConnectImageFileName = BeamImageFolderName + @"\beam_ss_";

                    //設定位置 水平 上
                    if (Devices[0].SetPosition == Constant.PositionHorizontalTop)
                    {
                        // Both horizontal positions use the same "h_" beam picture. Only the
                        // module picture tells top and bottom apart.
                        ImageFileName += "h_";
                        if (GroupCount == 1)
                        {
                            ConnectImageFileName += "module_h_t_1";
                        }
                        else if (GroupCount == 2)
                        {
                            ConnectImageFileName += "module_h_t_2";
                        }
                        else
                        {
                            // Three to six groups share one module picture. The actual count is
                            // shown through ConnectNum.
                            ConnectImageFileName += "module_h_t_3-6";
                        }
                        LabelV = false;
                    }
                    //設定位置 水平 下
                    else if (Devices[0].SetPosition == Constant.PositionHorizontalBottom)
                    {
                        ImageFileName += "h_";
                        if (GroupCount == 1)
                        {
                            ConnectImageFileName += "module_h_b_1";
                        }
                        else if (GroupCount == 2)
                        {
                            ConnectImageFileName += "module_h_b_2";
                        }
                        else
                        {
                            ConnectImageFileName += "module_h_b_3-6";
                        }
                        LabelV = false;
                    }
                    //設定位置 垂直 右
                    else if (Devices[0].SetPosition == Constant.PositionVerticalRight)
                    {
                        ImageFileName += "v_";
                        if (GroupCount == 1)
                        {
                            ConnectImageFileName += "module_v_r_1";
                        }
                        else if (GroupCount == 2)
                        {
                            ConnectImageFileName += "module_v_r_2";
                        }
                        else
                        {
                            ConnectImageFileName += "module_v_r_3-6";
                        }
                        // For vertical mounts LabelV turns true for the view. If the first
                        // device's position matches none of the four constants, no orientation is
                        // added and LabelV keeps its value.
                        LabelV = true;
                    }
                    //設定位置 垂直 左
                    else if (Devices[0].SetPosition == Constant.PositionVerticalLeft)
                    {
                        ImageFileName += "v_";
                        if (GroupCount == 1)
                        {
                            ConnectImageFileName += "module_v_l_1";
                        }
                        else if (GroupCount == 2)
                        {
                            ConnectImageFileName += "module_v_l_2";
                        }
                        else
                        {
                            ConnectImageFileName += "module_v_l_3-6";
                        }
                        LabelV = true;
                    }

                    //設置台数
                    if (GroupCount == 1)
                    {
                        // One or two groups have their own pictures, so no count text is needed.
                        ConnectNum = "";
                    }
                    else if (GroupCount == 2)
                    {
                        ConnectNum = "";
                    }
                    else
                    {
                        ConnectNum = $"{GroupCount}";
                    }

                    // The "#;-#;0" format prints positives without a sign, negatives with a minus
                    // sign and zero as "0". Steering -10 with spread 30 gives beam_ss_h_-10_30;
                    // these picture names are not mirrored the way the data folders are.
                    ImageFileName = ImageFileName + SteeringValue.ToString("#;-#;0") + "_" + SpreadValue.ToString("#;-#;0");
                }
                //Environmental
                else
                {
                    ImageFileName = BeamImageFolderName + @"\beam_ie_";
                    ConnectImageFileName = BeamImageFolderName + @"\beam_ie_";

                    //フラットかスロープ化
                    if (ChkType_Flat)
                    {
                        ImageFileName += "flat_";
                    }
                    else if (ChkType_Sloped)
                    {
                        ImageFileName += "sloped_";
                    }

                    //深さ
                    if (ChkDepth_Large)
                    {
                        ImageFileName += "l";
                    }
                    else if (ChkDepth_Mid)
                    {
                        ImageFileName += "m";
                    }
                    else if (ChkDepth_Small)
                    {
                        ImageFileName += "s";
                    }

                    //設定位置 水平 上
                    if (Devices[0].SetPosition == Constant.PositionHorizontalTop)
                    {
                        if (GroupCount == 1)
                        {
                            // Module picture names in this mode use a hyphen (module_h-t_1), where
                            // the steering set uses an underscore (module_h_t_1).
                            ConnectImageFileName += "module_h-t_1";
                        }
                        else if (GroupCount == 2)
                        {
                            ConnectImageFileName += "module_h-t_2";
                        }
                        else
                        {
                            ConnectImageFileName += "module_h-t_3-6";
                        }
                    }
                    //設定位置 水平 下
                    else if (Devices[0].SetPosition == Constant.PositionHorizontalBottom)
                    {
                        if (GroupCount == 1)
                        {
                            ConnectImageFileName += "module_h-b_1";
                        }
                        else if (GroupCount == 2)
                        {
                            ConnectImageFileName += "module_h-b_2";
                        }
                        else
                        {
                            ConnectImageFileName += "module_h-b_3-6";
                        }
                    }
                    //設定位置 垂直 右
                    else if (Devices[0].SetPosition == Constant.PositionVerticalRight)
                    {
                        if (GroupCount == 1)
                        {
                            ConnectImageFileName += "module_v-r_1";
                        }
                        else if (GroupCount == 2)
                        {
                            ConnectImageFileName += "module_v-r_2";
                        }
                        else
                        {
                            ConnectImageFileName += "module_v-r_3-6";
                        }
                    }
                    //設定位置 垂直 左
                    else if (Devices[0].SetPosition == Constant.PositionVerticalLeft)
                    {
                        if (GroupCount == 1)
                        {
                            ConnectImageFileName += "module_v-l_1";
                        }
                        else if (GroupCount == 2)
                        {
                            ConnectImageFileName += "module_v-l_2";
                        }
                        else
                        {
                            ConnectImageFileName += "module_v-l_3-6";
                        }
                    }

                    //設置台数
                    if (GroupCount == 1)
                    {
                        // As in steering mode, the count text is filled only for three to six
                        // groups.
                        ConnectNum = "";
                    }
                    else if (GroupCount == 2)
                    {
                        ConnectNum = "";
                    }
                    else
                    {
                        ConnectNum = $"{GroupCount}";
                    }
                }
                //ビームイメージ名
                ImageFileName += BeamImageFileExpand;
                // Both names get the same "@2x.png" ending before the existence checks.
                ConnectImageFileName += BeamImageFileExpand;

                //ファイルの存在チェック
                if (!File.Exists(ImageFileName))
                {
                    //イメージデフォルト
                    ConnectImage = "..\\Resources\\dumy.png";
                    BeamImage = "..\\Resources\\dumy.png";
                    ConnectNum = "";
                    ImageVisible = false;
                    return;
                }
                // Both pictures must exist. A missing module picture also hides a beam picture
                // that is present.
                if (!File.Exists(ConnectImageFileName))
                {
                    //イメージデフォルト
                    ConnectImage = "..\\Resources\\dumy.png";
                    BeamImage = "..\\Resources\\dumy.png";
                    ConnectNum = "";
                    ImageVisible = false;
                    return;
                }

                //path絶対パスで指定する
                BeamImage = Path.GetFullPath(ImageFileName);
                // GetFullPath resolves against the process's current directory, the same base the
                // File.Exists checks used, so the bound path points to the file just found.
                ConnectImage = Path.GetFullPath(ConnectImageFileName);
                if (ConnectNum != "")
                {
                    // The unit text is appended only after both pictures were found and only for
                    // three or more groups. For 4 groups the result is "4", a space, then the unit
                    // text.
                    ConnectNum = ConnectNum + " " + Resources.unit;
                }
                ImageVisible = true;
            }
            else
            {
                //Chk0,Chk1
                ConnectImage = "..\\Resources\\dumy.png";
                // Outside the table modes both pictures go back to the placeholder and the image
                // area is hidden.
                BeamImage = "..\\Resources\\dumy.png";
                ConnectNum = "";
                ImageVisible = false;
            }
        }
    }
}
