/*
 * Builds and drives the main window's device list. It discovers line-array devices through the
 * control wrapper, reads each one's audio spec, preset mode, host MAC and group MAC list,
 * reconciles those lists into groups, and turns each group into ListViewModel rows bound to the
 * view. Three handlers share that pipeline: the update button, which first reruns discovery and
 * shows a detection dialog; a reload given to rows and to the import flow; and a group refresh
 * after the group dialog, which rereads only group data. Each handler uses UpdateButtonEnable as a
 * busy gate and stops the old rows' timers before clearing them. It then fills ListViewModels from
 * a worker thread under ListViewModelsLock, sizes the name columns by measuring text in TBlock's
 * font, and restarts a one-second timer that keeps the routing column width current. The
 * constructor wires the menu commands, loads or creates the per-user settings file that sets
 * WScale and the unit flags, and starts browsing in the control library.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.Win32;
using FenneFen.Model;
using FenneFen.Model.DanteControl;

using FenneFen.Properties;
using FenneFen.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace FenneFen.ViewModel
{
	/// <summary>
	/// Every property setter raises PropertyChanged only when the value actually differs, so
	/// assigning the same value never notifies the view; the command properties are assigned once
	/// in the constructor.
	/// </summary>
	public class MainWindowViewModel : INotifyPropertyChanged
	{
		public FenneFen.View.RoutingTab ViewRoutingTab;

		/// <summary>
		/// Created in the constructor. Its LA1Devices list is what the update and reload handlers
		/// wrap into fresh LA1Device objects, and the update handler waits on it through WaitLock
		/// before reading that list.
		/// </summary>
		private readonly DeviceManagement DeviceManager;
		/// <summary>
		/// Rebuilt from the device manager on each update or reload, and reused as is by group
		/// refresh and export. Its order fixes the indexes of MacErrorCodes and of the export error
		/// slots. It is null until the first update finishes, and ExportImportEnable stays false
		/// until then.
		/// </summary>
		private List<LA1Device> LA1Devices;
		/// <summary>
		/// Distinct LA1Group objects in the order their first member appears in LA1Devices. The row
		/// builder walks it to emit one block of rows per group, and the group dialog and
		/// SubWindowPeriod receive the same list.
		/// </summary>
		private List<LA1Group> LA1Groups;
		/// <summary>
		/// One shared list handed to every device through SetBeamDirectryObj at the start of
		/// grouping; export later writes per-bank values into each device's BeamDirectryObj.
		/// </summary>
		private readonly List<BeamDirectry> BeamDirectryList;
		/// <summary>
		/// Loaded from, or created at, SettingsPath in the constructor; FontSize chooses WScale and
		/// the M flags, and DispUnit chooses the unit flags.
		/// </summary>
		public SettingsParam Settings;
		/// <summary>
		/// Full path of user.config under the local application data folder, computed once in the
		/// constructor.
		/// </summary>
		public string SettingsPath;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// CallerMemberName would fill in the caller's name, but every setter in this class passes
		/// nameof explicitly.
		/// </summary>
		void RaisePropertyChanged([CallerMemberName] string PropertyName = null)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
		}

		/// <summary>
		/// Cleared on the calling thread at the start of each non-startup update, reload or group
		/// refresh, and refilled once the background work finishes. ViewErrorCodes is indexed in
		/// step with it afterwards, so both are filled from the same Models order.
		/// </summary>
		public ObservableCollection<ListViewModel> ListViewModels
		{
			get;
			set;
		}
		/// <summary>
		/// Bound to the update button. It runs DeviceUpdateTask with the command parameter, which
		/// must be the MainWindow or nothing happens.
		/// </summary>
		public ICommand ButtonUpdate
		{
			get;
			set;
		}
		public ICommand FuncHelpDisp
		{
			get;
			set;
		}
		public ICommand FuncVersionDisp
		{
			get;
			set;
		}
		public ICommand FuncLicenseDisp
		{
			get;
			set;
		}
		public ICommand GroupSetting
		{
			get;
			set;
		}
		public ICommand FuncEULADisp
		{
			get;
			set;
		}
		public ICommand FuncExport
		{
			get;
			set;
		}
		public ICommand FuncImport
		{
			get;
			set;
		}
		/// <summary>
		/// Set true at the end of every update, reload and group refresh pass, and in the
		/// constructor.
		/// </summary>
		private bool _Activity;
		public bool Activity
		{
			get { return this._Activity; }
			set
			{
				if (this._Activity != value)
				{
					this._Activity = value;
					RaisePropertyChanged(nameof(Activity));
				}
			}
		}
		/// <summary>
		/// Scale factor passed to every dialog this class opens. It is 0.75, 1 or 1.25 depending on
		/// Settings.FontSize, chosen in the constructor.
		/// </summary>
		private double _WScale;
		public double WScale
		{
			get { return this._WScale; }
			set
			{
				if (this._WScale != value)
				{
					this._WScale = value;
					RaisePropertyChanged(nameof(WScale));
				}
			}
		}
		/// <summary>
		/// UnitMeter and UnitFtIn are set as an exclusive pair from Settings.DispUnit;
		/// UpdateDispUnit refreshes the rows after they change.
		/// </summary>
		private bool _UnitMeter;
		public bool UnitMeter
		{
			get { return this._UnitMeter; }
			set
			{
				if (this._UnitMeter != value)
				{
					this._UnitMeter = value;
					RaisePropertyChanged(nameof(UnitMeter));
				}
			}
		}
		private bool _UnitFtIn;
		public bool UnitFtIn
		{
			get { return this._UnitFtIn; }
			set
			{
				if (this._UnitFtIn != value)
				{
					this._UnitFtIn = value;
					RaisePropertyChanged(nameof(UnitFtIn));
				}
			}
		}
		/// <summary>
		/// M075, M100 and M125 mirror which of the three WScale values is active; the constructor
		/// sets exactly one of them true.
		/// </summary>
		private bool _M075;
		public bool M075
		{
			get { return this._M075; }
			set
			{
				if (this._M075 != value)
				{
					this._M075 = value;
					RaisePropertyChanged(nameof(M075));
				}
			}
		}
		private bool _M100;
		public bool M100
		{
			get { return this._M100; }
			set
			{
				if (this._M100 != value)
				{
					this._M100 = value;
					RaisePropertyChanged(nameof(M100));
				}
			}
		}
		private bool _M125;
		public bool M125
		{
			get { return this._M125; }
			set
			{
				if (this._M125 != value)
				{
					this._M125 = value;
					RaisePropertyChanged(nameof(M125));
				}
			}
		}
		/// <summary>
		/// Device name column width in pixels. It starts at 120, and each rebuild sets it to at
		/// least 200 from the measured names. It is also passed to the second import window.
		/// </summary>
		private int _NameWidth;
		public int NameWidth
		{
			get { return this._NameWidth; }
			set
			{
				if (this._NameWidth != value)
				{
					this._NameWidth = value;
					RaisePropertyChanged(nameof(NameWidth));
				}
			}
		}
		/// <summary>
		/// Routing column width. It is recomputed after each rebuild and again every second by the
		/// name timer.
		/// </summary>
		private int _RoutNameWidth;
		public int RoutNameWidth
		{
			get { return this._RoutNameWidth; }
			set
			{
				if (this._RoutNameWidth != value)
				{
					this._RoutNameWidth = value;
					RaisePropertyChanged(nameof(RoutNameWidth));
				}
			}
		}
		/// <summary>
		/// Receive channel name column width. The setter also copies the new value into
		/// RxNameWidthTitle, so the title width follows it.
		/// </summary>
		private int _RxNameWidth;
		public int RxNameWidth
		{
			get { return this._RxNameWidth; }
			set
			{
				if (this._RxNameWidth != value)
				{
					this._RxNameWidth = value;
					RaisePropertyChanged(nameof(RxNameWidth));
					this.RxNameWidthTitle = this._RxNameWidth;
				}
			}
		}
		private int _RxNameWidthTitle;
		public int RxNameWidthTitle
		{
			// The getter adds 50 to the stored value, so with RxNameWidth at 120 the bound title
			// width reads 170. The change check compares the stored value, not the padded one.
			get { return this._RxNameWidthTitle + 50; }
			set
			{
				if (this._RxNameWidthTitle != value)
				{
					this._RxNameWidthTitle = value;
					RaisePropertyChanged(nameof(RxNameWidthTitle));
				}
			}
		}
		/// <summary>
		/// Gates the export and import commands in the view. It is cleared while a rebuild runs and
		/// set again only when at least one device was found.
		/// </summary>
		private bool _ExportImportEnable;
		public bool ExportImportEnable
		{
			get { return this._ExportImportEnable; }
			set
			{
				if (this._ExportImportEnable != value)
				{
					this._ExportImportEnable = value;
					RaisePropertyChanged(nameof(ExportImportEnable));
				}
			}
		}
		/// <summary>
		/// Supplies the font family, style, weight, stretch and size used to measure column text.
		/// While it is null, all measured widths keep their previous values.
		/// </summary>
		public TextBlock TBlock
		{
			get;
			set;
		}

		/// <summary>
		/// Always true, so the update command is never disabled through CanExecute; repeated clicks
		/// are turned away by the UpdateButtonEnable check inside the handler instead.
		/// </summary>
		bool ButtonCanExcecute()
		{
			return true;
		}
		/// <summary>
		/// Doubles as the busy gate for the three rebuild handlers. Each returns at once if it is
		/// false, sets it false before its first await, and sets it true again at the end. Both the
		/// check and the set happen on the calling thread, so one rebuild at a time gets past the
		/// gate.
		/// </summary>
		private bool _UpdateButtonEnable;
		public bool UpdateButtonEnable
		{
			get { return this._UpdateButtonEnable; }
			set
			{
				if (this._UpdateButtonEnable != value)
				{
					this._UpdateButtonEnable = value;
					RaisePropertyChanged(nameof(UpdateButtonEnable));
				}
			}
		}
		/// <summary>
		/// True while a rebuild or an export is talking to devices; export clears it on each of its
		/// exit paths.
		/// </summary>
		private bool _Processing;
		public bool Processing
		{
			get { return this._Processing; }
			set
			{
				if (this._Processing != value)
				{
					this._Processing = value;
					RaisePropertyChanged(nameof(Processing));
				}
			}
		}
		/// <summary>
		/// Full rescan started by the update button. After tearing down the old rows, it restarts
		/// discovery, shows the modal detection dialog and waits on the device manager. On a worker
		/// thread it then rebuilds LA1Devices, reads each device, reconciles groups, calls
		/// ViewSetting on every new row and adds the rows to ListViewModels. Back on the calling
		/// thread it reports failures, starts row timers, sizes columns and reopens the buttons.
		/// </summary>
		private async void DeviceUpdateTask(object x)
		{
			MainWindow Obj;
			DapiErrorCode Value;
			int IndexCount;
			List<string> DeviceError;
			var Models = new List<ListViewModel>();
			int MemberIndex;
			bool GroupColor;
			List<DapiErrorCode> MacErrorCodes;
			List<DapiErrorCode> ViewErrorCodes;

			// Every dialog this handler opens is owned by this window, so a parameter that is not
			// a MainWindow ends the call before anything changes.
			Obj = x as MainWindow;
			if (Obj == null)
			{
				return;
			}

			if (!this.UpdateButtonEnable)
			{
				return;
			}
			this.UpdateButtonEnable = false;

			this.ExportImportEnable = false;
			this.Processing = true;

			// The local copy keeps the startup state for the ViewSetting calls below after the
			// field is cleared. The first pass has no rows and no width timer yet, so teardown is
			// skipped.
			bool StartUp = this.StartUp;
			if (this.StartUp)
			{
				this.StartUp = false;
			}
			else
			{
				// Stops the column-width timer and each row's cyclic and test tone timers before
				// the rows are dropped from the collection.
				NameTimerStop();

				foreach (var q in this.ListViewModels)
				{
					q.CyclicTimerStop();
					q.TestToneTimerStop();
				}
				this.ListViewModels.Clear();
				foreach (var q in this.ListViewModels)
				{
					q.RxRouting.Clear();
				}
			}

			// One status slot per device is filled by the worker below; ViewErrorCodes later gets
			// one result per row.
			MacErrorCodes = new List<DapiErrorCode>();
			ViewErrorCodes = new List<DapiErrorCode>();

			// Discovery is restarted before the detection dialog opens. The dialog is modal, so
			// the code after it runs only once the user closes it.
			DanteControlDllWrapper.BrowseRediscover();

			var DetectWindow = new DetectWindow(new DetectWindowViewModel(this.DeviceManager, this.WScale))
			{
				WindowStartupLocation = WindowStartupLocation.CenterOwner,
				Owner = Obj
			};
			DetectWindow?.ShowDialog();

			// WaitLock blocks, so it runs on the thread pool to keep the window responsive while
			// it waits.
			await Task.Run(() =>
			{
				this.DeviceManager.WaitLock();
			});

			// A return inside this lambda leaves only the background work. The reporting and
			// button reset after the await still run, with whatever MacErrorCodes hold at that
			// point.
			await Task.Run(async () =>
			{
				// Each device from the manager has its routing ended and restarted, then is
				// wrapped in a new LA1Device, so state held on the previous LA1Device objects is
				// not carried over.
				this.LA1Devices = new List<LA1Device>();
				foreach (var q in this.DeviceManager.LA1Devices)
				{
					q.EndRouting();
					q.StartRouting();
					var LA1Device = new LA1Device
					{
						Dante = q
					};
					this.LA1Devices.Add(LA1Device);
				}

				if (this.LA1Devices != null)
				{
					this.LA1Groups = new List<LA1Group>();

					// Pre-filling with success gives the parallel loop one slot per index. Each
					// worker writes only its own index, so no two workers write the same slot.
					MacErrorCodes.Clear();
					foreach (var q in this.LA1Devices)
					{
						MacErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
					}
					// For each device this reads audio spec, then preset mode, then host MAC, then
					// the group list, stopping at the first failure so the slot keeps the failing
					// code. Group is set to null only after a successful group read, and null
					// marks the device as still to be placed by the loop below.
					Parallel.ForEach(this.LA1Devices, (LA1Device Device, ParallelLoopState State, long Index) =>
					{
						if ((MacErrorCodes[(int)Index] = Device.GetAudioSpecSync()) != DapiErrorCode.AUD_SUCCESS)
						{
							return;
						}

						if ((MacErrorCodes[(int)Index] = Device.GetPresetModeSync()) != DapiErrorCode.AUD_SUCCESS)
						{
							return;
						}

						if ((MacErrorCodes[(int)Index] = Device.GetHostMacAddressSync()) == DapiErrorCode.AUD_SUCCESS)
						{
							if ((MacErrorCodes[(int)Index] = Device.GetGroupSync()) == DapiErrorCode.AUD_SUCCESS)
							{
								Device.Group = null;
							}
						}
					});

					// Any failure skips grouping and row building entirely; ListViewModels stays
					// empty and the report below names the failed devices.
					foreach (var q in MacErrorCodes)
					{
						if (q != DapiErrorCode.AUD_SUCCESS)
						{
							return;
						}
					}

					// Groups are resolved in LA1Devices order. A device already placed by an
					// earlier device's list has a non-null Group and is skipped, so each group is
					// built by its first listed member.
					foreach (var q in this.LA1Devices)
					{
						q.SetBeamDirectryObj(this.BeamDirectryList);

						if (q.Group == null)
						{
							q.Group = new LA1Group();
							// GroupMac64 holds up to MaxGroupDevices MACs, and a zero entry ends
							// the list. A device whose first entry is zero therefore collects no
							// members here and is made a group of one further down.
							for (int i = 0; i < Constant.MaxGroupDevices; i++)
							{
								if (q.GroupMac64[i] == 0)
								{
									break;
								}
								int j;
								// Looks for the device whose host MAC equals this entry. When the
								// scan runs to the end without a break, j equals Count and the
								// entry becomes an unknown placeholder below.
								for (j = 0; j < this.LA1Devices.Count; j++)
								{
									var Device = this.LA1Devices[j];
									// This branch covers an unplaced device or q itself. q's own
									// Group was just set, so the q == Device test is what lets q
									// match its own MAC.
									if (Device.Group == null || q == Device)
									{
										if (q.GroupMac64[i] == Device.HostMacAddress64)
										{
											// Once q has been marked contradictory, later matches
											// are not joined to it. Each matched device is put in
											// a group of its own and marked, so its group setting
											// is reinitialised below.
											if (q.GroupContradiction)
											{
												Device.GroupContradiction = true;
												Device.Group = new LA1Group();
												Device.Group.Add(Device);
												break;
											}
											else
											{
												// A device joins q's group only if its MAC list is
												// identical to q's, it is in Custom mode and its
												// audio spec is not the 8ch one. For example, if A
												// and B both list A,B and both qualify, A's pass
												// puts both in one group and B is then skipped as
												// already placed.
												if (q.GroupMac.SequenceEqual(Device.GroupMac) && Device.Custom && Device.AudioSpec != Constant.AudioSpec8ch)
												{
													q.Group.Add(Device);
													Device.Group = q.Group;
													break;
												}
												else
												{
													// Any mismatch breaks up the whole group. The
													// matched device, every member q had collected so
													// far, and q itself each end up alone and marked.
													Device.GroupContradiction = true;
													Device.Group = new LA1Group();
													Device.Group.Add(Device);
													foreach (var r in q.Group.GroupList)
													{
														if (r != q)
														{
															r.GroupContradiction = true;
															r.Group = new LA1Group();
															r.Group.Add(r);
														}
													}
													q.Group.GroupList.Clear();
													q.Group.Add(q);
													q.GroupContradiction = true;
													break;
												}
											}
										}
										else
										{
											continue;
										}
									}
									else
									{
										// The entry names a device already placed in another
										// group, so two groups claim it. Both groups are dissolved
										// into single-device groups, and every member is marked
										// for reinitialisation.
										if (q.GroupMac64[i] == Device.HostMacAddress64)
										{
											foreach (var r in Device.Group.GroupList)
											{
												if (r != Device)
												{
													r.GroupContradiction = true;
													r.Group = new LA1Group();
													r.Group.Add(r);
												}
											}
											Device.GroupContradiction = true;
											Device.Group.GroupList.Clear();
											Device.Group.Add(Device);
											foreach (var r in q.Group.GroupList)
											{
												if (r != q)
												{
													r.GroupContradiction = true;
													r.Group = new LA1Group();
													r.Group.Add(r);
												}
											}
											q.GroupContradiction = true;
											q.Group.GroupList.Clear();
											q.Group.Add(q);
											break;
										}
										else
										{
											continue;
										}
									}
								}

								// No listed device has this MAC, so a placeholder built from an
								// empty string and flagged Unknown stands in for the member. It
								// belongs only to the group and never to LA1Devices.
								if (j >= this.LA1Devices.Count)
								{
									var Device = new LA1Device
									{
										Dante = new DanteDevice(String.Empty),
										Unknown = true
									};
									Device.SetUnknownDeviceMacAddress(q.GroupMac64[i]);
									q.Group.Add(Device);
								}
							}
							// Ensures every group has at least one member, which the single-device
							// row branch relies on when it reads GroupList[0].
							if (q.Group.GroupList.Count <= 0)
							{
								q.Group.Add(q);
							}
						}
					}

					// Every device marked during grouping has its flag cleared and
					// SetGroupInitSync sent, and its slot takes that result; unmarked devices keep
					// their earlier success.
					Parallel.ForEach(this.LA1Devices, (LA1Device Device, ParallelLoopState State, long Index) =>
					{
						if (Device.GroupContradiction)
						{
							Device.GroupContradiction = false;

							MacErrorCodes[(int)Index] = Device.SetGroupInitSync();
						}
					});

					foreach (var q in MacErrorCodes)
					{
						if (q != DapiErrorCode.AUD_SUCCESS)
						{
							return;
						}
					}

					// Collects distinct group objects by reference, keeping first-seen order;
					// devices that share a group add it only once.
					foreach (var Device in this.LA1Devices)
					{
						if (this.LA1Groups.Find(
								Group => Group == Device.Group) == null)
						{
							this.LA1Groups.Add(Device.Group);
						}
					}

					// Rows are built in group order. A group of two or more members gets a header
					// row over the whole group list, followed by one row per member, placeholders
					// included. A lone device gets a single row with no header and no sibling
					// list.
					Models.Clear();
					GroupColor = false;
					foreach (var q in this.LA1Groups)
					{
						ListViewModel ListMasterModel = null;
						var GroupListViewModels = new List<ListViewModel>();
						if (q.GroupList.Count >= 2)
						{
							ListMasterModel = new ListViewModel(GroupUpdateTask, DeviceReloadTask, this.DeviceManager, this.LA1Groups, q.GroupList, Constant.RowTypeGroupHeader, GroupColor, ListMasterModel, GroupListViewModels, CyclicPresetStopAll, CyclicPresetRestartAll, Obj, LA1Devices, this);
							Models.Add(ListMasterModel);
							foreach (var r in q.GroupList)
							{
								var GroupList = new List<LA1Device>() { r };
								ListViewModel ListModel = null;
								if (r.Unknown)
								{
									ListModel = new ListViewModel(GroupUpdateTask, DeviceReloadTask, this.DeviceManager, this.LA1Groups, GroupList, Constant.RowTypeUnkownDevice, GroupColor, ListMasterModel, GroupListViewModels, CyclicPresetStopAll, CyclicPresetRestartAll, Obj, LA1Devices, this);
									GroupListViewModels.Add(ListModel);
								}
								else
								{
									ListModel = new ListViewModel(GroupUpdateTask, DeviceReloadTask, this.DeviceManager, this.LA1Groups, GroupList, Constant.RowTypeGroupDevice, GroupColor, ListMasterModel, GroupListViewModels, CyclicPresetStopAll, CyclicPresetRestartAll, Obj, LA1Devices, this);
									GroupListViewModels.Add(ListModel);
								}
								Models.Add(ListModel);
							}

							// After the rows exist, placeholders are removed from the group's
							// list. The walk goes backwards so RemoveAt does not shift unvisited
							// entries. Each member row keeps its own one-device list, so unknown
							// rows remain in the view.
							for (MemberIndex = q.GroupList.Count - 1; MemberIndex >= 0; MemberIndex--)
							{
								if (q.GroupList[MemberIndex].Unknown)
								{
									q.GroupList.RemoveAt(MemberIndex);
								}
							}
						}
						else
						{
							var GroupList = new List<LA1Device>() { q.GroupList[0] };
							Models.Add(new ListViewModel(GroupUpdateTask, DeviceReloadTask, this.DeviceManager, this.LA1Groups, GroupList, Constant.RowTypeSingleDevice, GroupColor, null, null, CyclicPresetStopAll, CyclicPresetRestartAll, Obj, LA1Devices, this));
						}

						// Alternates the shading flag per group: the first group gets false, the
						// second true, and so on.
						if (GroupColor)
						{
							GroupColor = false;
						}
						else
						{
							GroupColor = true;
						}
					}

					// ViewSetting runs concurrently for every row, and WhenAll returns the results
					// in Models order. Rows are added to the collection in that same order, so
					// ViewErrorCodes[i] belongs to the i-th row.
					ViewErrorCodes.Clear();
					List<Task<DapiErrorCode>> task = new List<Task<DapiErrorCode>>();
					foreach (var r in Models)
					{
						task.Add(r.ViewSetting(StartUp, true));
					}
					ViewErrorCodes = (await Task.WhenAll(task.ToArray())).ToList();

					foreach (var q in Models)
					{
						lock (this.ListViewModelsLock)
						{
							this.ListViewModels.Add(q);
						}
					}
				}
			});

			// Lists every device whose slot failed; the dialog gets all their names but only the
			// last failing code. The slots line up with LA1Devices because both were filled in the
			// same order.
			IndexCount = 0;
			DeviceError = new List<string>();
			Value = DapiErrorCode.AUD_SUCCESS;
			foreach (var q in this.LA1Devices)
			{
				if (MacErrorCodes[IndexCount] != DapiErrorCode.AUD_SUCCESS)
				{
					DeviceError.Add(q.Dante.DeviceName);
					Value = MacErrorCodes[IndexCount];
				}
				IndexCount++;
			}
			if (DeviceError.Count > 0)
			{
				ErrorMessage.ShowCommunicationError(DeviceError, WScale, Obj, Value);
			}
			// If the worker stopped early, no rows were added, so this loop does not run and
			// ViewErrorCodes is never indexed.
			IndexCount = 0;
			foreach (var q in this.ListViewModels)
			{
				if (ViewErrorCodes[IndexCount] != DapiErrorCode.AUD_SUCCESS)
				{
					q.ShowCommunicationError(WScale, Obj, ViewErrorCodes[IndexCount]);
				}

				q.CyclicTimerStart();
				IndexCount++;
			}
			// Name column width is the widest measured row name plus 71 pixels, never below 200.
			// For example, a name 150.6 pixels wide gives 150 + 1 + 10 + 30 + 30 = 221.
			if (this.TBlock != null)
			{
				int maxLen = 200;
				foreach (var q in this.ListViewModels)
				{
					FormattedText Ft = new(q.Name,
							System.Globalization.CultureInfo.CurrentCulture,
							FlowDirection.LeftToRight,
							new Typeface(this.TBlock.FontFamily, this.TBlock.FontStyle,
							this.TBlock.FontWeight, this.TBlock.FontStretch),
							this.TBlock.FontSize, System.Windows.Media.Brushes.Black, new NumberSubstitution(), 1);
					if (maxLen < (int)Ft.Width + 1 + 10 + 30 + 30)
					{
						maxLen = (int)Ft.Width + 1 + 10 + 30 + 30;
					}
				}
				this.NameWidth = maxLen;
			}

			// Routing column width is the widest routing text plus 41 pixels, with a floor of 120.
			// Text 70.2 pixels wide gives 111, so the floor of 120 is kept.
			if (this.TBlock != null)
			{
				int maxLen = 120;
				foreach (var q in this.ListViewModels)
				{
					if (q.RxRouting != null)
					{
						foreach (var Routing in q.RxRouting)
						{
							FormattedText Ft = new(Routing.Routing,
							System.Globalization.CultureInfo.CurrentCulture,
							FlowDirection.LeftToRight,
							new System.Windows.Media.Typeface(this.TBlock.FontFamily, this.TBlock.FontStyle,
							this.TBlock.FontWeight, this.TBlock.FontStretch),
							this.TBlock.FontSize, System.Windows.Media.Brushes.Black, new NumberSubstitution(), 1);
							if (maxLen < (int)Ft.Width + 1 + 10 + 30)
							{
								maxLen = (int)Ft.Width + 1 + 10 + 30;
							}
						}
					}
				}
				this.RoutNameWidth = maxLen;
			}

			// Channel name width applies the same rule to each routing entry's ChName; setting
			// RxNameWidth also moves the title width.
			if (this.TBlock != null)
			{
				int maxLen = 120;
				foreach (var q in this.ListViewModels)
				{
					if (q.RxRouting != null)
					{
						foreach (var Rx in q.RxRouting)
						{
							FormattedText Ft = new(Rx.ChName,
									System.Globalization.CultureInfo.CurrentCulture,
									FlowDirection.LeftToRight,
									new System.Windows.Media.Typeface(this.TBlock.FontFamily, this.TBlock.FontStyle,
									this.TBlock.FontWeight, this.TBlock.FontStretch),
									this.TBlock.FontSize, System.Windows.Media.Brushes.Black, new NumberSubstitution(), 1);
							if (maxLen < (int)Ft.Width + 1 + 10 + 30)
							{
								maxLen = (int)Ft.Width + 1 + 10 + 30;
							}
						}
					}
				}
				this.RxNameWidth = maxLen;
			}

			// Reopens the buttons. Export and import are enabled whenever the manager returned at
			// least one device, even if the background work stopped early.
			this.Processing = false;
			this.UpdateButtonEnable = true;
			if (this.LA1Devices.Count > 0)
			{
				this.ExportImportEnable = true;
			}
			// A new width timer is started at the end of every pass, and the view is marked active
			// again.
			NameTimerStart();
			this.Activity = true;
		}
		/// <summary>
		/// Fire-and-forget form handed to the list rows; the import flow awaits
		/// DeviceReloadTaskAsync instead.
		/// </summary>
		private async void DeviceReloadTask(object x)
		{
			await DeviceReloadTaskAsync(x);
		}
		/// <summary>
		/// Performs the same rebuild as the update button, except that it does not restart
		/// discovery, show the detection dialog or wait on the device manager. It rewraps whatever
		/// devices the manager already holds.
		/// </summary>
		private async Task DeviceReloadTaskAsync(object x)
		{
			MainWindow Obj;
			DapiErrorCode Value;
			int IndexCount;
			List<string> DeviceError;
			var Models = new List<ListViewModel>();
			int MemberIndex;
			bool GroupColor;
			List<DapiErrorCode> MacErrorCodes;
			List<DapiErrorCode> ViewErrorCodes;

			Obj = x as MainWindow;
			if (Obj == null)
			{
				return;
			}

			if (!this.UpdateButtonEnable)
			{
				return;
			}
			this.UpdateButtonEnable = false;

			this.ExportImportEnable = false;
			this.Processing = true;

			bool StartUp = this.StartUp;
			if (this.StartUp)
			{
				this.StartUp = false;
			}
			else
			{
				NameTimerStop();

				foreach (var q in this.ListViewModels)
				{
					q.CyclicTimerStop();
					q.TestToneTimerStop();
				}
				this.ListViewModels.Clear();
				foreach (var q in this.ListViewModels)
				{
					q.RxRouting.Clear();
				}
			}

			MacErrorCodes = new List<DapiErrorCode>();
			ViewErrorCodes =  new List<DapiErrorCode>();

			// From here the worker body matches the update handler step for step, including the
			// early returns when any device fails.
			await Task.Run(async () =>
			{
				this.LA1Devices = new List<LA1Device>();
				foreach (var q in this.DeviceManager.LA1Devices)
				{
					q.EndRouting();
					q.StartRouting();
					var LA1Device = new LA1Device
					{
						Dante = q
					};
					this.LA1Devices.Add(LA1Device);
				}

				if (this.LA1Devices != null)
				{
					this.LA1Groups = new List<LA1Group>();

					MacErrorCodes.Clear();
					foreach (var q in this.LA1Devices)
					{
						MacErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
					}
					Parallel.ForEach(this.LA1Devices, (LA1Device Device, ParallelLoopState State, long Index) =>
					{
						if ((MacErrorCodes[(int)Index] = Device.GetAudioSpecSync()) != DapiErrorCode.AUD_SUCCESS)
						{
							return;
						}

						if ((MacErrorCodes[(int)Index] = Device.GetPresetModeSync()) != DapiErrorCode.AUD_SUCCESS)
						{
							return;
						}

						if ((MacErrorCodes[(int)Index] = Device.GetHostMacAddressSync()) == DapiErrorCode.AUD_SUCCESS)
						{
							if ((MacErrorCodes[(int)Index] = Device.GetGroupSync()) == DapiErrorCode.AUD_SUCCESS)
							{
								Device.Group = null;
							}
						}
					});

					foreach (var q in MacErrorCodes)
					{
						if (q != DapiErrorCode.AUD_SUCCESS)
						{
							return;
						}
					}

					// Grouping here applies the same reconciliation rules as in the update
					// handler, resolved in LA1Devices order.
					foreach (var q in this.LA1Devices)
					{
						q.SetBeamDirectryObj(this.BeamDirectryList);

						if (q.Group == null)
						{
							q.Group = new LA1Group();
							for (int i = 0; i < Constant.MaxGroupDevices; i++)
							{
								if (q.GroupMac64[i] == 0)
								{
									break;
								}
								int j;
								for (j = 0; j < this.LA1Devices.Count; j++)
								{
									var Device = this.LA1Devices[j];
									if (Device.Group == null || q == Device)
									{
										if (q.GroupMac64[i] == Device.HostMacAddress64)
										{
											if (q.GroupContradiction)
											{
												Device.GroupContradiction = true;
												Device.Group = new LA1Group();
												Device.Group.Add(Device);
												break;
											}
											else
											{
												if (q.GroupMac.SequenceEqual(Device.GroupMac) && Device.Custom && Device.AudioSpec != Constant.AudioSpec8ch)
												{
													q.Group.Add(Device);
													Device.Group = q.Group;
													break;
												}
												else
												{
													Device.GroupContradiction = true;
													Device.Group = new LA1Group();
													Device.Group.Add(Device);
													foreach (var r in q.Group.GroupList)
													{
														if (r != q)
														{
															r.GroupContradiction = true;
															r.Group = new LA1Group();
															r.Group.Add(r);
														}
													}
													q.Group.GroupList.Clear();
													q.Group.Add(q);
													q.GroupContradiction = true;
													break;
												}
											}
										}
										else
										{
											continue;
										}
									}
									else
									{
										if (q.GroupMac64[i] == Device.HostMacAddress64)
										{
											foreach (var r in Device.Group.GroupList)
											{
												if (r != Device)
												{
													r.GroupContradiction = true;
													r.Group = new LA1Group();
													r.Group.Add(r);
												}
											}
											Device.GroupContradiction = true;
											Device.Group.GroupList.Clear();
											Device.Group.Add(Device);
											foreach (var r in q.Group.GroupList)
											{
												if (r != q)
												{
													r.GroupContradiction = true;
													r.Group = new LA1Group();
													r.Group.Add(r);
												}
											}
											q.GroupContradiction = true;
											q.Group.GroupList.Clear();
											q.Group.Add(q);
											break;
										}
										else
										{
											continue;
										}
									}
								}

								if (j >= this.LA1Devices.Count)
								{
									var Device = new LA1Device
									{
										Dante = new DanteDevice(String.Empty),
										Unknown = true
									};
									Device.SetUnknownDeviceMacAddress(q.GroupMac64[i]);
									q.Group.Add(Device);
								}
							}
							if (q.Group.GroupList.Count <= 0)
							{
								q.Group.Add(q);
							}
						}
					}

					Parallel.ForEach(this.LA1Devices, (LA1Device Device, ParallelLoopState State, long Index) =>
					{
						if (Device.GroupContradiction)
						{
							Device.GroupContradiction = false;

							MacErrorCodes[(int)Index] = Device.SetGroupInitSync();
						}
					});

					foreach (var q in MacErrorCodes)
					{
						if (q != DapiErrorCode.AUD_SUCCESS)
						{
							return;
						}
					}

					foreach (var Device in this.LA1Devices)
					{
						if (this.LA1Groups.Find(
								Group => Group == Device.Group) == null)
						{
							this.LA1Groups.Add(Device.Group);
						}
					}

					Models.Clear();
					GroupColor = false;
					foreach (var q in this.LA1Groups)
					{
						ListViewModel ListMasterModel = null;
						var GroupListViewModels = new List<ListViewModel>();

						if (q.GroupList.Count >= 2)
						{
							ListMasterModel = new ListViewModel(GroupUpdateTask, DeviceReloadTask, this.DeviceManager, this.LA1Groups, q.GroupList, Constant.RowTypeGroupHeader, GroupColor, ListMasterModel, GroupListViewModels, CyclicPresetStopAll, CyclicPresetRestartAll, Obj, LA1Devices, this);
							Models.Add(ListMasterModel);
							foreach (var r in q.GroupList)
							{
								var GroupList = new List<LA1Device>() { r };
								ListViewModel ListModel = null;
								if (r.Unknown)
								{
									ListModel = new ListViewModel(GroupUpdateTask, DeviceReloadTask, this.DeviceManager, this.LA1Groups, GroupList, Constant.RowTypeUnkownDevice, GroupColor, ListMasterModel, GroupListViewModels, CyclicPresetStopAll, CyclicPresetRestartAll, Obj, LA1Devices, this);
									GroupListViewModels.Add(ListModel);
								}
								else
								{
									ListModel = new ListViewModel(GroupUpdateTask, DeviceReloadTask, this.DeviceManager, this.LA1Groups, GroupList, Constant.RowTypeGroupDevice, GroupColor, ListMasterModel, GroupListViewModels, CyclicPresetStopAll, CyclicPresetRestartAll, Obj, LA1Devices, this);
									GroupListViewModels.Add(ListModel);
								}
								Models.Add(ListModel);
							}

							for (MemberIndex = q.GroupList.Count - 1; MemberIndex >= 0; MemberIndex--)
							{
								if (q.GroupList[MemberIndex].Unknown)
								{
									q.GroupList.RemoveAt(MemberIndex);
								}
							}
						}
						else
						{
							var GroupList = new List<LA1Device>() { q.GroupList[0] };
							Models.Add(new ListViewModel(GroupUpdateTask, DeviceReloadTask, this.DeviceManager, this.LA1Groups, GroupList, Constant.RowTypeSingleDevice, GroupColor, null, null, CyclicPresetStopAll, CyclicPresetRestartAll, Obj, LA1Devices, this));
						}

						if (GroupColor)
						{
							GroupColor = false;
						}
						else
						{
							GroupColor = true;
						}
					}

					// ViewSetting gets true as its second argument here, as in the update handler.
					ViewErrorCodes.Clear();
					List<Task<DapiErrorCode>> task = new List<Task<DapiErrorCode>>();
					foreach (var q in Models)
					{
						task.Add(q.ViewSetting(StartUp, true));
					}
					ViewErrorCodes = (await Task.WhenAll(task.ToArray())).ToList();

					foreach (var q in Models)
					{
						lock (this.ListViewModelsLock)
						{
							this.ListViewModels.Add(q);
						}
					}
				}
			});

			IndexCount = 0;
			DeviceError = new List<string>();
			Value = DapiErrorCode.AUD_SUCCESS;
			foreach (var q in this.LA1Devices)
			{
				if (MacErrorCodes[IndexCount] != DapiErrorCode.AUD_SUCCESS)
				{
					DeviceError.Add(q.Dante.DeviceName);
					Value = MacErrorCodes[IndexCount];
				}
				IndexCount++;
			}
			if (DeviceError.Count > 0)
			{
				ErrorMessage.ShowCommunicationError(DeviceError, WScale, Obj, Value);
			}
			IndexCount = 0;
			foreach (var q in this.ListViewModels)
			{
				if (ViewErrorCodes[IndexCount] != DapiErrorCode.AUD_SUCCESS)
				{
					q.ShowCommunicationError(WScale, Obj, ViewErrorCodes[IndexCount]);
				}

				q.CyclicTimerStart();
				IndexCount++;
			}

			if (this.TBlock != null)
			{
				int maxLen = 200;
				foreach (var q in this.ListViewModels)
				{
					FormattedText Ft = new(q.Name,
							System.Globalization.CultureInfo.CurrentCulture,
							FlowDirection.LeftToRight,
							new Typeface(this.TBlock.FontFamily, this.TBlock.FontStyle,
							this.TBlock.FontWeight, this.TBlock.FontStretch),
							this.TBlock.FontSize, System.Windows.Media.Brushes.Black, new NumberSubstitution(), 1);
					if (maxLen < (int)Ft.Width + 1 + 10 + 30 + 30)
					{
						maxLen = (int)Ft.Width + 1 + 10 + 30 + 30;
					}
				}
				this.NameWidth = maxLen;
			}

			if (this.TBlock != null)
			{
				int maxLen = 120;
				foreach (var q in this.ListViewModels)
				{
					if (q.RxRouting != null)
					{
						foreach (var Routing in q.RxRouting)
						{
							FormattedText Ft = new(Routing.Routing,
							System.Globalization.CultureInfo.CurrentCulture,
							FlowDirection.LeftToRight,
							new System.Windows.Media.Typeface(this.TBlock.FontFamily, this.TBlock.FontStyle,
							this.TBlock.FontWeight, this.TBlock.FontStretch),
							this.TBlock.FontSize, System.Windows.Media.Brushes.Black, new NumberSubstitution(), 1);
							if (maxLen < (int)Ft.Width + 1 + 10 + 30)
							{
								maxLen = (int)Ft.Width + 1 + 10 + 30;
							}
						}
					}
				}
				this.RoutNameWidth = maxLen;
			}

			if (this.TBlock != null)
			{
				int maxLen = 120;
				foreach (var q in this.ListViewModels)
				{
					if (q.RxRouting != null)
					{
						foreach (var Rx in q.RxRouting)
						{
							FormattedText Ft = new(Rx.ChName,
									System.Globalization.CultureInfo.CurrentCulture,
									FlowDirection.LeftToRight,
									new System.Windows.Media.Typeface(this.TBlock.FontFamily, this.TBlock.FontStyle,
									this.TBlock.FontWeight, this.TBlock.FontStretch),
									this.TBlock.FontSize, System.Windows.Media.Brushes.Black, new NumberSubstitution(), 1);
							if (maxLen < (int)Ft.Width + 1 + 10 + 30)
							{
								maxLen = (int)Ft.Width + 1 + 10 + 30;
							}
						}
					}
				}
				this.RxNameWidth = maxLen;
			}

			this.Processing = false;
			this.UpdateButtonEnable = true;
			if (this.LA1Devices.Count > 0)
			{
				this.ExportImportEnable = true;
			}
			NameTimerStart();
			this.Activity = true;
		}
		/// <summary>
		/// Runs in this order: commands are created, then the shared number culture is set up. Next
		/// the control library is started and browsing begins, then settings are loaded and the
		/// scale and unit flags derived. Finally the device manager and row collection are created
		/// with the update gate open.
		/// </summary>
		public MainWindowViewModel()
		{
			// Shows the help dialog with an empty string; like every command here, it needs the
			// MainWindow as its parameter to run.
			this.FuncHelpDisp = new CommandActionObj(
				x =>
				{
					var Obj = x as MainWindow;
					if (Obj == null)
					{
						return;
					}

					MessageHelpWindow.ShowDialog(String.Empty, WScale, Obj);
				}
			);
			this.FuncVersionDisp = new CommandActionObj(
				x =>
				{
					var Obj = x as MainWindow;
					if (Obj == null)
					{
						return;
					}

					// The version text is three resource strings separated by newlines, with
					// Constant.AppVersion appended to the second.
					MessageOkWindow.ShowDialog(
						FenneFen.Properties.Resources.M03_Line_Array_Speaker_Manager + "\n" +
						FenneFen.Properties.Resources.M03_Version + Constant.AppVersion + "\n" +
						FenneFen.Properties.Resources.M03_Copyright_2022_Sony_Corporation,
						WScale, Obj);
				}
			);
			this.FuncLicenseDisp = new CommandActionObj(
				x =>
				{
					var Obj = x as MainWindow;
					if (Obj == null)
					{
						return;
					}

					var License = String.Empty;

					// Embedded resource names and display titles are paired by position. The Index
					// check below lets a file without a matching title still be shown, just
					// untitled.
					var LicenseFilesEmbedded = new List<String>();
					LicenseFilesEmbedded.Add("FenneFen.License.LICENSE_Net5.TXT");
					LicenseFilesEmbedded.Add("FenneFen.License.LICENSE_CodePack");
					LicenseFilesEmbedded.Add("FenneFen.License.LICENSE_Behaviors");
					LicenseFilesEmbedded.Add("FenneFen.License.LICENSE_WPF.TXT");
					LicenseFilesEmbedded.Add("FenneFen.License.Asio_LICENSE_1_0.txt");
					LicenseFilesEmbedded.Add("FenneFen.License.LICENSE_jansson");
					LicenseFilesEmbedded.Add("FenneFen.License.COPYING_curl");
					LicenseFilesEmbedded.Add("FenneFen.License.LICENSE_libsodium");
					LicenseFilesEmbedded.Add("FenneFen.License.LICENSE_openssl");
					LicenseFilesEmbedded.Add("FenneFen.License.LICENSE_Zlib.txt");
					LicenseFilesEmbedded.Add("FenneFen.License.LICENSE_Costura");
					var LicenseNameFiles = new List<String>
					{
						".NET",
						"WindowsAPICodePack",
						"XamlBehaviors for WPF",
						"Windows Presentation Foundation (WPF)",
						"Asio",
						"Jansson",
						"Libcurl",
						"Libsodium",
						"OpenSSL",
						"Zlib",
						"Costura.Fody"
					};
					var Executing = Assembly.GetExecutingAssembly();
					int Index = 0;
					foreach (var LicenseFile in LicenseFilesEmbedded)
					{
						License += "\n\n";
						// Each section is framed by two rules of 520 underscores with the title
						// between them.
						for (var i = 0; i < 520; i++)
						{
							License += "_";
						}
						License += "\n";
						if (Index < LicenseNameFiles.Count)
						{
							License += LicenseNameFiles[Index];
							License += "\n";
						}
						for (var i = 0; i < 520; i++)
						{
							License += "_";
						}
						License += "\n\n";
						// A resource that cannot be found yields a null stream and leaves that
						// section empty after its header.
						using (var stream = Executing.GetManifestResourceStream(LicenseFile))
						{
							if (stream != null)
							{
								using (var streamReader = new StreamReader(stream))
								{
									int ch;
									// Reads one character at a time until Read returns -1 at end
									// of stream; because the test is greater than zero, a NUL
									// character also stops it. The cap counts the whole
									// accumulated text, so once it is reached each later file
									// still adds its header and at most one character.
									while ((ch = streamReader.Read()) > 0)
									{
										License += (char)ch;
										if (License.Length >= Constant.MaxStringLength)
										{
											break;
										}
									}
								}
							}
						}
						// Index advances with every file, so the next title lines up with the next
						// resource name.
						Index++;
					}

					MessageLicense.ShowDialog(FenneFen.Properties.Resources.M02_License_Information, License, WScale, Obj, false);
				}
			);
			// Forwards the command parameter to GroupSettingProc, which looks up the owning
			// MainWindow from it.
			this.GroupSetting = new CommandActionObj(
				x =>
				{
					GroupSettingProc(x);
				}
			);
			this.FuncEULADisp = new CommandActionObj(
				x =>
				{
					var Obj = x as MainWindow;
					if (Obj == null)
					{
						return;
					}

					var EULA = String.Empty;
					var File = String.Empty;
					// The registry value chooses which embedded EULA text to show: JP, US or
					// International. JP also sets the flag that is passed on to the display
					// dialog. A missing key, a non-string value or any other text shows the
					// reinstall message and stops.
					var RegiValue = GetRegiValue();
					var EulaJpFlag = false;
					if (RegiValue != null)
					{
						if (RegiValue.Equals("JP"))
						{
							File = "FenneFen.EULA.Sony_EULA for Professinal_JP_v 2021.txt";
							EulaJpFlag = true;
						}
						else if (RegiValue.Equals("US"))
						{
							File = "FenneFen.EULA.Sony_EULA for Professinal_US ENG_v 2021.txt";
						}
						else if (RegiValue.Equals("International"))
						{
							File = "FenneFen.EULA.Sony_EULA for Professinal_INTERNATIONAL ENG_v 2021.txt";
						}
						else
						{
							MessageOkWindow.ShowDialog(
								FenneFen.Properties.Resources.your_area_setting_is_incorrectly_configured__please_re_install_,
								WScale,
								Obj);
							return;
						}
					}
					else
					{
						MessageOkWindow.ShowDialog(
							FenneFen.Properties.Resources.your_area_setting_is_incorrectly_configured__please_re_install_,
							WScale,
							Obj);
						return;
					}

					using (var Stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(File))
					{
						if (Stream != null)
						{
							// Registering the code pages provider is what makes shift_jis
							// available to GetEncoding on .NET Core and later; whichever EULA text
							// is chosen is decoded with it.
							Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
							using (var StreamReader = new StreamReader(Stream, Encoding.GetEncoding("shift_jis")))
							{
								int ch;
								// Uses the same character loop and the same length cap as the
								// license text.
								while ((ch = StreamReader.Read()) > 0)
								{
									EULA += (char)ch;
									if (EULA.Length >= Constant.MaxStringLength)
									{
										break;
									}
								}
							}
						}
					}

					// If the resource stream is null, the dialog opens with an empty text;
					// EulaJpFlag is passed alongside it.
					MessageLicense.ShowDialog(FenneFen.Properties.Resources.End_User_License_Agreement, EULA, WScale, Obj, EulaJpFlag);
				}
			);

			// Export runs in three steps. It reads the beam settings of banks 0 to 9 from every
			// device, then reads each device's EQ. It then either opens the export window or saves
			// the parameters to an XML file.
			this.FuncExport = new CommandActionObj(
				async x =>
				{
					var Obj = x as MainWindow;
					if (Obj == null)
					{
						return;
					}

					bool ExportDisp = false;
					this.Processing = true;
					// One slot per device, reused first by the bank reads and then by the EQ read.
					var ErrorCodes = new List<DapiErrorCode>();
					foreach (var Device in this.LA1Devices)
					{
						ErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
					}

					for (byte Bank = 0; Bank < 10; Bank++)
					{
						await Task.Run(() =>
						{
							Parallel.ForEach(this.LA1Devices, (LA1Device Device, ParallelLoopState State, long Index) =>
							{
								// Bank is a loop variable of the for statement, so each await sees
								// the current value; there is one error slot per device, and the
								// bank loop stops after the first bank with a failure.
								ErrorCodes[(int)Index] = Device.SetTargetBankSync(Bank);
								if (ErrorCodes[(int)Index] == DapiErrorCode.AUD_SUCCESS)
								{
									// GetVendorFIRSelect fills five values, stored in order as
									// filter, steering, spread, room size and room sloped for the
									// current bank.
									var FIRSelect = new sbyte[5];
									ErrorCodes[(int)Index] = Device.Dante.GetVendorFIRSelect(FIRSelect);
									if (ErrorCodes[(int)Index] == DapiErrorCode.AUD_SUCCESS)
									{
										Device.BeamDirectryObj.Filter[Bank] = FIRSelect[0];
										Device.BeamDirectryObj.Steering[Bank] = FIRSelect[1];
										Device.BeamDirectryObj.Spread[Bank] = FIRSelect[2];
										Device.BeamDirectryObj.RoomSize[Bank] = FIRSelect[3];
										Device.BeamDirectryObj.RoomSloped[Bank] = FIRSelect[4];

										// A bank whose filter value is 1 but whose directory entry
										// is empty sends the user to the export window instead of
										// the plain file save.
										if (Device.BeamDirectryObj.Filter[Bank] == 1 &&
										   Device.BeamDirectryObj.Directry[Bank].Equals(String.Empty))
										{
											ExportDisp = true;
										}
									}
								}
							});
						});
						if (ErrorCodes.Any(Code => Code != DapiErrorCode.AUD_SUCCESS))
						{
							break;
						}
					}

					// Only the first failing device is reported, because the loop breaks after
					// adding it; Processing is then cleared and nothing is saved.
					var DeviceError = new List<string>();
					var Value = DapiErrorCode.AUD_SUCCESS;
					for (var i = 0; i < this.LA1Devices.Count; i++)
					{
						if (ErrorCodes[i] != DapiErrorCode.AUD_SUCCESS)
						{
							DeviceError.Add(this.LA1Devices[i].Dante.DeviceName);
							Value = ErrorCodes[i];

							break;
						}
					}
					if (DeviceError.Count > 0)
					{
						ErrorMessage.ShowCommunicationError(DeviceError, WScale, Obj, Value);
						this.Processing = false;
						return;
					}

					// EQ values are read into each device's EQ object in parallel, again with one
					// slot per device.
					await Task.Run(() =>
					{
						Parallel.ForEach(this.LA1Devices, (LA1Device Device, ParallelLoopState State, long Index) =>
						{
							ErrorCodes[(int)Index] = Device.Dante.GetVendorEQValue(Device.EQ);
						});
					});

					// The EQ step is checked the same way and also reports only the first failing
					// device.
					DeviceError = new List<string>();
					Value = DapiErrorCode.AUD_SUCCESS;
					for (var i = 0; i < this.LA1Devices.Count; i++)
					{
						if (ErrorCodes[i] != DapiErrorCode.AUD_SUCCESS)
						{
							DeviceError.Add(this.LA1Devices[i].Dante.DeviceName);
							Value = ErrorCodes[i];

							break;
						}
					}
					if (DeviceError.Count > 0)
					{
						ErrorMessage.ShowCommunicationError(DeviceError, WScale, Obj, Value);
						this.Processing = false;
						return;
					}

					// Cleared here so that neither the export window nor the save dialog opens
					// while the view shows the busy state.
					this.Processing = false;

					if (ExportDisp)
					{
						var ExportWindow = new ExportWindow(this.LA1Devices, WScale)
						{
							WindowStartupLocation = WindowStartupLocation.CenterOwner,
							Owner = Obj
						};
						ExportWindow?.ShowDialog();
					}
					else
					{
						var File = String.Empty;

						// The save dialog offers only the XML filter and adds the xml extension
						// when none is typed; cancelling returns without saving.
						using (var fileDialog = new CommonSaveFileDialog
							{
								Title = Properties.Resources.Save_as_new_file,
								DefaultExtension = "xml"
							})
						{
							fileDialog.Filters.Add(new CommonFileDialogFilter("XML", "*.xml"));
					
							if (fileDialog.ShowDialog(Obj) != CommonFileDialogResult.Ok)
							{
								return;
							}

							// ParsingName gives the file system path of the chosen item, which
							// SaveParams writes to.
							File = fileDialog.FileAsShellObject.ParsingName;
						}

						// SaveParams reports its outcome as an ExportError. Path errors and lack
						// of free space each get their own message, and any other error shows the
						// not-writeable message.
						var ExportResult = new DeviceParams(this.LA1Devices).SaveParams(File);
						if (ExportResult != DeviceParams.ExportError.NoError)
						{
							if (ExportResult == DeviceParams.ExportError.ExportPathError)
							{
								MessageOkWindow.ShowDialog(FenneFen.Properties.Resources.ExportFailedFileNameOrPath, WScale, Obj);
							}
							else if (ExportResult == DeviceParams.ExportError.ExportVolumeError)
							{
								MessageOkWindow.ShowDialog(FenneFen.Properties.Resources.ExportFailedFreeSpace, WScale, Obj);
							}
							else
							{
								MessageOkWindow.ShowDialog(FenneFen.Properties.Resources.ExportFailedNotWriteable, WScale, Obj);
							}
						}
					}
				}
			);
			// Import loads the file, then loops between the options window and the per-device
			// window until the user finishes or cancels.
			this.FuncImport = new CommandActionObj(
				async x =>
				{
					var Obj = x as MainWindow;
					if (Obj == null)
					{
						return;
					}

					String File;

					using (var fileDialog = new CommonOpenFileDialog { Title = Properties.Resources.Select_File })
					{
						fileDialog.IsFolderPicker = false;
					
						if (fileDialog.ShowDialog(Obj) != CommonFileDialogResult.Ok)
						{
							return;
						}
						File = fileDialog.FileName;
					}

					// LoadParams returning null means the file could not be read as device
					// parameters, so the import ends after the message.
					var Params = DeviceParams.LoadParams(File);
					if (Params == null)
					{
						MessageOkWindow.ShowDialog(FenneFen.Properties.Resources.File_is_not_supported, WScale, Obj);
						return;
					}

					// Starts with only layout and group selected. The same dictionary goes to both
					// windows on every pass, so whatever they store in it carries over when the
					// loop returns to the first window.
					var Valid = new Dictionary<EnumImportValid, bool>
					{
						{ EnumImportValid.Layout, true },
						{ EnumImportValid.Group, true },
						{ EnumImportValid.SamplingRate, false},
						{ EnumImportValid.Subscription, false },
						{ EnumImportValid.CustomPreset, false },
						{ EnumImportValid.BeamSetting, false },
						{ EnumImportValid.Delay, false },
						{ EnumImportValid.AnalogInputGain, false },
						{ EnumImportValid.Equalizer, false },
						{ EnumImportValid.IPSettings, false },
						{ EnumImportValid.LEDDisplay, false },
						{ EnumImportValid.PowerControl, false }
					};

					while (true)
					{
						var FirstWindow = new ImportWindow(Valid, WScale)
						{
							WindowStartupLocation = WindowStartupLocation.CenterOwner,
							Owner = Obj
						};
						// Closing the options window with false ends the import.
						if (FirstWindow?.ShowDialog() == false)
						{
							break;
						}

						// The second window gets the live device manager, devices, parsed
						// parameters and the current name column width.
						var SecondWindow = new ImportWindow2(this.DeviceManager, this.LA1Devices, Valid, Params, this.NameWidth, WScale)
						{
							WindowStartupLocation = WindowStartupLocation.CenterOwner,
							Owner = Obj
						};
						// Row timers are stopped while the second window is open and restarted
						// whichever way it closes.
						foreach (var q in this.ListViewModels)
						{
							q.CyclicTimerStop();
							q.TestToneTimerStop();
						}
						// When the second window returns true, the loop ends unless it reports
						// that a rescan is required.
						if (SecondWindow?.ShowDialog() == true)
						{
							foreach (var q in this.ListViewModels)
							{
								q.CyclicTimerStart();
							}
							if (SecondWindow.UpdateCheckRequired)
							{
								// The rescan is awaited, so the options dialog opens again only
								// once the device list and rows have been rebuilt.
								await DeviceReloadTaskAsync(Obj);
								continue;
							}
						}
						else
						{
							foreach (var q in this.ListViewModels)
							{
								q.CyclicTimerStart();
							}
							// BackDisplay sends the user back to the options window; any other
							// cancel ends the import.
							if (SecondWindow.BackDisplay)
							{
								continue;
							}
						}
						break;
					}
				}
			);

			// Constant.CultureInformation gets a writable copy of the invariant culture, with the
			// decimal separator, minus sign and group separator set explicitly, so code that
			// formats numbers through it uses fixed separators.
			FenneFen.Model.Constant.CultureInformation = (CultureInfo)CultureInfo.InvariantCulture.Clone();
			FenneFen.Model.Constant.CultureInformation.NumberFormat.NumberDecimalSeparator = ".";
			FenneFen.Model.Constant.CultureInformation.NumberFormat.NegativeSign = "-";
			FenneFen.Model.Constant.CultureInformation.NumberFormat.NumberGroupSeparator = ",";

			// The control library is started and browsing begins before the device manager below
			// is created.
			DanteControlDllWrapper.StartDapi();
			DanteControlDllWrapper.StartBrowsing();
			// The update command runs DeviceUpdateTask, which is async void, so Execute returns at
			// its first await.
			this.ButtonUpdate = new CommandActionObj(
				x =>
				{
					DeviceUpdateTask(x);
				},
				() =>
				{
					return ButtonCanExcecute();
				}
			);

			// Settings live in user.config under two fixed subfolders of the local application
			// data folder; the folders are created if missing.
			this.SettingsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			this.SettingsPath = Path.Combine(this.SettingsPath, "Sony Corporation");
			this.SettingsPath = Path.Combine(this.SettingsPath, "Line-Array Speaker Manager");
			if (!Directory.Exists(this.SettingsPath))
			{
				Directory.CreateDirectory(this.SettingsPath);
			}
			this.SettingsPath = Path.Combine(this.SettingsPath, "user.config");
			// If loading returns null, defaults of medium font and meter units are written back at
			// once, so the next start finds a file.
			this.Settings = SettingsParam.LoadParams(this.SettingsPath);
			if (this.Settings == null)
			{
				this.Settings = new SettingsParam();
				this.Settings.FontSize = Constant.FontSizeMedium;
				this.Settings.DispUnit = Constant.DispUnitMeter;

				this.Settings.SaveParams(this.SettingsPath);
			}
			// A medium or unrecognised font size keeps scale 1 with M100 set; small gives 0.75 and
			// large gives 1.25.
			this.WScale = 1;
			this.M075 = false;
			this.M100 = true;
			this.M125 = false;
			if (this.Settings.FontSize == Constant.FontSizeSmall)
			{
				this.WScale = 0.75;
				this.M075 = true;
				this.M100 = false;
				this.M125 = false;
			}
			else if (this.Settings.FontSize == Constant.FontSizeLarge)
			{
				this.WScale = 1.25;
				this.M075 = false;
				this.M100 = false;
				this.M125 = true;
			}
			// Meters are shown unless the setting is feet and inches.
			this.UnitMeter = true;
			this.UnitFtIn = false;
			if (Settings.DispUnit == Constant.DispUnitFtIn)
			{
				this.UnitMeter = false;
				this.UnitFtIn = true;
			}
			// Widths start at 120 until the first pass measures real text; setting RxNameWidth
			// also sets the title width, which then reads 170.
			this.NameWidth = 120;
			this.RoutNameWidth = 120;
			this.RxNameWidth = 120;

			// Marks the first pass, so the first rebuild skips tearing down rows and a width timer
			// that do not exist yet.
			this.StartUp = true;

			this.DeviceManager = new DeviceManagement();
			this.BeamDirectryList = new List<BeamDirectry>();
			// The update gate starts open, and export and import stay closed until devices are
			// found.
			this.UpdateButtonEnable = true;
			this.ExportImportEnable = false;
			this.Activity = true;

			this.ListViewModels = new ObservableCollection<ListViewModel>();
			// Rows are added to this collection from worker threads, so cross-thread access is
			// enabled with a dedicated lock object, which those adds take.
			BindingOperations.EnableCollectionSynchronization(this.ListViewModels, this.ListViewModelsLock);
		}
		/// <summary>
		/// Recomputes only the routing column width, using the same measure-plus-41 rule with a
		/// floor of 120; name and channel widths change only on a rebuild.
		/// </summary>
		private void DispatcherTimerNameTick(Object sender, EventArgs e)
		{
			if (this.TBlock != null)
			{
				int maxLen = 120;
				foreach (var q in this.ListViewModels)
				{
					if (q.RxRouting != null)
					{
						foreach (var Routing in q.RxRouting)
						{
							FormattedText Ft = new(Routing.Routing,
							System.Globalization.CultureInfo.CurrentCulture,
							FlowDirection.LeftToRight,
							new System.Windows.Media.Typeface(this.TBlock.FontFamily, this.TBlock.FontStyle,
							this.TBlock.FontWeight, this.TBlock.FontStretch),
							this.TBlock.FontSize, System.Windows.Media.Brushes.Black, new NumberSubstitution(), 1);
							if (maxLen < (int)Ft.Width + 1 + 10 + 30)
							{
								maxLen = (int)Ft.Width + 1 + 10 + 30;
							}
						}
					}
				}
				this.RoutNameWidth = maxLen;
			}
		}
		/// <summary>
		/// Creates a fresh one-second DispatcherTimer on each call and replaces the field;
		/// NameTimerStop acts only on the timer held there.
		/// </summary>
		private void NameTimerStart()
		{
			DispatcherTimerName = new();
			DispatcherTimerName.Tick += new EventHandler(DispatcherTimerNameTick);
			DispatcherTimerName.Interval = new TimeSpan(0, 0, 0, 1);
			DispatcherTimerName.Start();
		}
		/// <summary>
		/// Before the first start the field is null and this does nothing.
		/// </summary>
		private void NameTimerStop()
		{
			if (DispatcherTimerName != null)
			{
				DispatcherTimerName.Stop();
			}
		}
		/// <summary>
		/// True until the first rebuild handler runs; each handler reads it and clears it.
		/// </summary>
		bool StartUp;
		DispatcherTimer DispatcherTimerName;
		/// <summary>
		/// Lock object for ListViewModels, registered with WPF through
		/// EnableCollectionSynchronization.
		/// </summary>
		private readonly object ListViewModelsLock = new object();

		/// <summary>
		/// Passed to every row as a callback so that a row can pause the cyclic preset update on
		/// all rows; the group setting flow also calls it directly.
		/// </summary>
		public void CyclicPresetStopAll()
		{
			foreach (var q in this.ListViewModels)
			{
				q.CyclicPresetStop();
			}
		}
		/// <summary>
		/// Counterpart that restarts the cyclic preset update on all rows; it is also passed to
		/// every row.
		/// </summary>
		public void CyclicPresetRestartAll()
		{
			foreach (var q in this.ListViewModels)
			{
				q.CyclicPresetStart();
			}
		}
		/// <summary>
		/// Reads the EULA value under the local machine key. It returns null when the key is absent
		/// or the value is not a string, which the EULA command treats as a bad area setting.
		/// </summary>
		private static string GetRegiValue()
		{
			const string FullKeyPath = @"SOFTWARE\Sony Corporation\Line-Array Speaker Manager";
			const string ValueName = "EULA";

			using var Key = Registry.LocalMachine.OpenSubKey(FullKeyPath);

			if (Key == null)
			{
				return null;
			}

			var Value = Key.GetValue(ValueName);

			Key.Close();

			if (Value is not string RetStr)
			{
				return null;
			}

			return RetStr;
		}

		/// <summary>
		/// Sets every row inactive; the group setting flow calls this before opening its dialog,
		/// and ActivityAll undoes it on cancel.
		/// </summary>
		public void InActivityAll()
		{
			if (this.ListViewModels != null)
			{
				foreach (var q in this.ListViewModels)
				{
					q.Activity = false;
				}
			}
		}

		public void ActivityAll()
		{
			if (this.ListViewModels != null)
			{
				foreach (var q in this.ListViewModels)
				{
					q.Activity = true;
				}
			}
		}
		/// <summary>
		/// Assigns each row's DelayValue to itself so that the row's setter runs again with the
		/// current unit flags; nothing else changes.
		/// </summary>
		public void UpdateDispUnit()
		{
			if (this.ListViewModels != null)
			{
				foreach (var q in this.ListViewModels)
				{
					q.DelayValue = q.DelayValue;
				}
			}
		}
		private void GroupSettingProc(Object x)
		{
			// Finds the MainWindow that contains the element passed as the command parameter;
			// without one, nothing happens.
			var Owner = ListViewModel.SearchParentItem<MainWindow>(x as FrameworkElement);
			if (Owner == null)
			{
				return;
			}

			// Inactivate master switches in other groups
			InActivityAll();
			// Display the dialog asking how to group the devices
			var GroupSettingWindow = new GroupSettingWindow(LA1Devices, LA1Groups, null, WScale)
			{
				WindowStartupLocation = WindowStartupLocation.CenterOwner,
				Owner = Owner
			};
			// Stop the cyclic update for preset timer
			CyclicPresetStopAll();

			// SubWindowPeriod is started with the current groups while the modal dialog is open
			// and stopped as soon as it closes.
			SubWindowPeriod SWP;
			SWP = new SubWindowPeriod(this.LA1Groups);
			SWP.Start();
			var Result =
				GroupSettingWindow?.ShowDialog();
			SWP.Stop();
			// On confirm, GroupUpdateTask rebuilds every row from the group lists read back from
			// the devices, so the stopped preset timers and inactive rows are replaced rather than
			// restored.
			if (Result == true)
			{
				GroupUpdateTask(Owner);
			}
			else
			{
				// Resume the cyclic update for preset timer
				CyclicPresetRestartAll();
				// Activate master switches in other groups
				ActivityAll();
			}
		}
		/// <summary>
		/// Group refresh after the group dialog. Unlike the update and reload handlers, it keeps
		/// the current LA1Devices with their spec, preset and MAC values. It rereads only each
		/// device's group list and rebuilds groups and rows from that.
		/// </summary>
		private async void GroupUpdateTask(object x)
		{
			MainWindow Obj;
			DapiErrorCode Value;
			int IndexCount;
			List<string> DeviceError;
			var Models = new List<ListViewModel>();
			int MemberIndex;
			bool GroupColor;
			List<DapiErrorCode> MacErrorCodes;
			List<DapiErrorCode> ViewErrorCodes;

			Obj = x as MainWindow;
			if (Obj == null)
			{
				return;
			}

			if (!this.UpdateButtonEnable)
			{
				return;
			}
			this.UpdateButtonEnable = false;

			this.ExportImportEnable = false;
			this.Processing = true;

			bool StartUp = this.StartUp;
			if (this.StartUp)
			{
				this.StartUp = false;
			}
			else
			{
				NameTimerStop();

				foreach (var q in this.ListViewModels)
				{
					q.CyclicTimerStop();
					q.TestToneTimerStop();
				}
				this.ListViewModels.Clear();
				foreach (var q in this.ListViewModels)
				{
					q.RxRouting.Clear();
				}
			}

			MacErrorCodes = new List<DapiErrorCode>();
			ViewErrorCodes = new List<DapiErrorCode>();

			await Task.Run(async () =>
			{
				if (this.LA1Devices != null)
				{
					this.LA1Groups = new List<LA1Group>();

					MacErrorCodes.Clear();
					foreach (var q in this.LA1Devices)
					{
						MacErrorCodes.Add(DapiErrorCode.AUD_SUCCESS);
					}
					// Each device's group list is read again; any failure skips the rebuild, and
					// the device is reported by name below.
					Parallel.ForEach(this.LA1Devices, (LA1Device Device, ParallelLoopState State, long Index) =>
					{
						if((MacErrorCodes[(int)Index] = Device.GetGroupSync()) == DapiErrorCode.AUD_SUCCESS)
						{
							Device.Group = null;
						}
					});

					foreach (var q in MacErrorCodes)
					{
						if (q != DapiErrorCode.AUD_SUCCESS)
						{
							return;
						}
					}

					// Every device starts unplaced, since the grouping loop treats a null Group as
					// not yet placed.
					foreach (var q in this.LA1Devices)
					{
						q.Group = null;
					}
					// Grouping and row building below follow the same rules as in the update
					// handler.
					foreach (var q in this.LA1Devices)
                    {
						q.SetBeamDirectryObj(this.BeamDirectryList);

						if (q.Group == null)
						{
							q.Group = new LA1Group();
							for (int i = 0; i < Constant.MaxGroupDevices; i++)
							{
								if (q.GroupMac64[i] == 0)
								{
									break;
								}
								int j;
								for (j = 0; j < this.LA1Devices.Count; j++)
								{
									var Device = this.LA1Devices[j];
									if (Device.Group == null || q == Device)
									{
										if (q.GroupMac64[i] == Device.HostMacAddress64)
										{
											if (q.GroupContradiction)
											{
												Device.GroupContradiction = true;
												Device.Group = new LA1Group();
												Device.Group.Add(Device);
												break;
											}
											else
											{
												if (q.GroupMac.SequenceEqual(Device.GroupMac) && Device.Custom && Device.AudioSpec != Constant.AudioSpec8ch)
												{
													q.Group.Add(Device);
													Device.Group = q.Group;
													break;
												}
												else
												{
													Device.GroupContradiction = true;
													Device.Group = new LA1Group();
													Device.Group.Add(Device);
													foreach (var r in q.Group.GroupList)
													{
														if (r != q)
														{
															r.GroupContradiction = true;
															r.Group = new LA1Group();
															r.Group.Add(r);
														}
													}
													q.Group.GroupList.Clear();
													q.Group.Add(q);
													q.GroupContradiction = true;
													break;
												}
											}
										}
										else
										{
											continue;
										}
									}
									else
									{
										if (q.GroupMac64[i] == Device.HostMacAddress64)
										{
											foreach (var r in Device.Group.GroupList)
											{
												if (r != Device)
												{
													r.GroupContradiction = true;
													r.Group = new LA1Group();
													r.Group.Add(r);
												}
											}
											Device.GroupContradiction = true;
											Device.Group.GroupList.Clear();
											Device.Group.Add(Device);
											foreach (var r in q.Group.GroupList)
											{
												if (r != q)
												{
													r.GroupContradiction = true;
													r.Group = new LA1Group();
													r.Group.Add(r);
												}
											}
											q.GroupContradiction = true;
											q.Group.GroupList.Clear();
											q.Group.Add(q);
											break;
										}
										else
										{
											continue;
										}
									}
								}

								if (j >= this.LA1Devices.Count)
								{
									var Device = new LA1Device
									{
										Dante = new DanteDevice(String.Empty),
										Unknown = true
									};
									Device.SetUnknownDeviceMacAddress(q.GroupMac64[i]);
									q.Group.Add(Device);
								}
							}
							if (q.Group.GroupList.Count <= 0)
							{
								q.Group.Add(q);
							}
						}
					}

					Parallel.ForEach(this.LA1Devices, (LA1Device Device, ParallelLoopState State, long Index) =>
					{
						if (Device.GroupContradiction)
						{
							Device.GroupContradiction = false;

							MacErrorCodes[(int)Index] = Device.SetGroupInitSync();
						}
					});

					foreach (var q in MacErrorCodes)
					{
						if (q != DapiErrorCode.AUD_SUCCESS)
						{
							return;
						}
					}

					foreach (var Device in this.LA1Devices)
					{
						if (this.LA1Groups.Find(
								Group => Group == Device.Group) == null)
						{
							this.LA1Groups.Add(Device.Group);
						}
					}

					Models.Clear();
					GroupColor = false;
					foreach (var q in this.LA1Groups)
					{
						ListViewModel ListMasterModel = null;
						var GroupListViewModels = new List<ListViewModel>();

						if (q.GroupList.Count >= 2)
						{
							ListMasterModel = new ListViewModel(GroupUpdateTask, DeviceReloadTask, this.DeviceManager, this.LA1Groups, q.GroupList, Constant.RowTypeGroupHeader, GroupColor, ListMasterModel, GroupListViewModels, CyclicPresetStopAll, CyclicPresetRestartAll, Obj, LA1Devices, this);
							Models.Add(ListMasterModel);
							foreach (var r in q.GroupList)
							{
								var GroupList = new List<LA1Device>() { r };
								ListViewModel ListModel = null;
								if (r.Unknown)
								{
									ListModel = new ListViewModel(GroupUpdateTask, DeviceReloadTask, this.DeviceManager, this.LA1Groups, GroupList, Constant.RowTypeUnkownDevice, GroupColor, ListMasterModel, GroupListViewModels, CyclicPresetStopAll, CyclicPresetRestartAll, Obj, LA1Devices, this);
									GroupListViewModels.Add(ListModel);
								}
								else
								{
									ListModel = new ListViewModel(GroupUpdateTask, DeviceReloadTask, this.DeviceManager, this.LA1Groups, GroupList, Constant.RowTypeGroupDevice, GroupColor, ListMasterModel, GroupListViewModels, CyclicPresetStopAll, CyclicPresetRestartAll, Obj, LA1Devices, this);
									GroupListViewModels.Add(ListModel);
								}
								Models.Add(ListModel);
							}

							for (MemberIndex = q.GroupList.Count - 1; MemberIndex >= 0; MemberIndex--)
							{
								if (q.GroupList[MemberIndex].Unknown)
								{
									q.GroupList.RemoveAt(MemberIndex);
								}
							}
						}
						else
						{
							var GroupList = new List<LA1Device>() { q.GroupList[0] };
							Models.Add(new ListViewModel(GroupUpdateTask, DeviceReloadTask, this.DeviceManager, this.LA1Groups, GroupList, Constant.RowTypeSingleDevice, GroupColor, null, null, CyclicPresetStopAll, CyclicPresetRestartAll, Obj, LA1Devices, this));
						}

						if (GroupColor)
						{
							GroupColor = false;
						}
						else
						{
							GroupColor = true;
						}
					}

					ViewErrorCodes.Clear();
					List<Task<DapiErrorCode>> task = new List<Task<DapiErrorCode>>();
					foreach (var q in Models)
					{
						// ViewSetting gets false as its second argument here, where the update and
						// reload handlers pass true.
						task.Add(q.ViewSetting(StartUp, false));
					}
					ViewErrorCodes = (await Task.WhenAll(task.ToArray())).ToList();

					foreach (var q in Models)
					{
						lock (this.ListViewModelsLock)
						{
							this.ListViewModels.Add(q);
						}
					}
				}
			});

			// Reporting, timer restart, width measuring and the gate reset below match the update
			// handler.
			IndexCount = 0;
			DeviceError = new List<string>();
			Value = DapiErrorCode.AUD_SUCCESS;
			foreach (var q in this.LA1Devices)
			{
				if (MacErrorCodes[IndexCount] != DapiErrorCode.AUD_SUCCESS)
				{
					DeviceError.Add(q.Dante.DeviceName);
					Value = MacErrorCodes[IndexCount];
				}
				IndexCount++;
			}
			if (DeviceError.Count > 0)
			{
				ErrorMessage.ShowCommunicationError(DeviceError, WScale, Obj, Value);
			}
			IndexCount = 0;
			foreach (var q in this.ListViewModels)
			{
				if (ViewErrorCodes[IndexCount] != DapiErrorCode.AUD_SUCCESS)
				{
					q.ShowCommunicationError(WScale, Obj, ViewErrorCodes[IndexCount]);
				}

				q.CyclicTimerStart();
				IndexCount++;
			}

			if (this.TBlock != null)
			{
				int maxLen = 200;
				foreach (var q in this.ListViewModels)
				{
					FormattedText Ft = new(q.Name,
							System.Globalization.CultureInfo.CurrentCulture,
							FlowDirection.LeftToRight,
							new Typeface(this.TBlock.FontFamily, this.TBlock.FontStyle,
							this.TBlock.FontWeight, this.TBlock.FontStretch),
							this.TBlock.FontSize, System.Windows.Media.Brushes.Black, new NumberSubstitution(), 1);
					if (maxLen < (int)Ft.Width + 1 + 10 + 30 + 30)
					{
						maxLen = (int)Ft.Width + 1 + 10 + 30 + 30;
					}
				}
				this.NameWidth = maxLen;
			}

			if (this.TBlock != null)
			{
				int maxLen = 120;
				foreach (var q in this.ListViewModels)
				{
					if (q.RxRouting != null)
					{
						foreach (var Routing in q.RxRouting)
						{
							FormattedText Ft = new(Routing.Routing,
							System.Globalization.CultureInfo.CurrentCulture,
							FlowDirection.LeftToRight,
							new System.Windows.Media.Typeface(this.TBlock.FontFamily, this.TBlock.FontStyle,
							this.TBlock.FontWeight, this.TBlock.FontStretch),
							this.TBlock.FontSize, System.Windows.Media.Brushes.Black, new NumberSubstitution(), 1);
							if (maxLen < (int)Ft.Width + 1 + 10 + 30)
							{
								maxLen = (int)Ft.Width + 1 + 10 + 30;
							}
						}
					}
				}
				this.RoutNameWidth = maxLen;
			}

			if (this.TBlock != null)
			{
				int maxLen = 120;
				foreach (var q in this.ListViewModels)
				{
					if (q.RxRouting != null)
					{
						foreach (var Rx in q.RxRouting)
						{
							FormattedText Ft = new(Rx.ChName,
									System.Globalization.CultureInfo.CurrentCulture,
									FlowDirection.LeftToRight,
									new System.Windows.Media.Typeface(this.TBlock.FontFamily, this.TBlock.FontStyle,
									this.TBlock.FontWeight, this.TBlock.FontStretch),
									this.TBlock.FontSize, System.Windows.Media.Brushes.Black, new NumberSubstitution(), 1);
							if (maxLen < (int)Ft.Width + 1 + 10 + 30)
							{
								maxLen = (int)Ft.Width + 1 + 10 + 30;
							}
						}
					}
				}
				this.RxNameWidth = maxLen;
			}

			this.Processing = false;
			this.UpdateButtonEnable = true;
			if (this.LA1Devices.Count > 0)
			{
				this.ExportImportEnable = true;
			}
			NameTimerStart();
			this.Activity = true;
		}
	}
}
