/*
 * Drives the progress window that writes beam FIR data to devices over Dante. For each device and
 * each of eight units, one float list from BeamDataList is turned into bytes and sent as four
 * 1024-byte blocks, one call at a time on a worker thread. Progress and ProgressState are updated
 * as each block succeeds. A failed send shows a communication error and stops the whole run at
 * once.
 */
using FenneFen.Model;
using DanteControl = FenneFen.Model.DanteControl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace FenneFen.ViewModel
{
    class FirProgressWindowViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string PropertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }

        // プロパティ
        private int _Progress;
        public int Progress
        {
            get
            {
                return _Progress;
            }
            set
            {
                if (_Progress != value)
                {
                    _Progress = value;
                    RaisePropertyChanged();
                }
            }
        }

        private ProgressBarState _ProgressState;
        public ProgressBarState ProgressState
        {
            get
            {
                return _ProgressState;
            }
            set
            {
                if (_ProgressState != value)
                {
                    _ProgressState = value;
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

        private readonly List<LA1Device> Devices;
        private readonly List<List<float>> BeamDataList;
        /// <summary>
        /// Fractional progress is kept separately so that rounding to whole percent does not lose
        /// steps.
        /// </summary>
        private double DoubleProgress;

        public FirProgressWindowViewModel(List<LA1Device> Devices, List<List<float>> BeamDataList, double WScale)
        {
            this.Devices = Devices;
            this.BeamDataList = BeamDataList;
            this.WScale = WScale;

            DoubleProgress = 0.0;
            Progress = 0;
            // Starts as not ready; ExcecUpdate moves it through the later states.
            ProgressState = ProgressBarState.ProgressNotReady;
        }

        public async Task ExcecUpdate(View.FirProgressWindow WindowObj)
        {
            // Ready is set and immediately replaced by InProgress, so listeners see both changes
            // in order.
            ProgressState = ProgressBarState.ProgressReady;
            ProgressState = ProgressBarState.ProgressInProgress;

            // Number walks BeamDataList across all devices and units, so the list needs eight
            // entries per device, in device-then-unit order.
            int Number = 0;
            foreach (var device in Devices)
            {
                for (byte UnitNumber = 1; UnitNumber <= 8; ++UnitNumber)
                {
                    byte[] ByteArray = Array.Empty<byte>();
                    foreach (var Data in BeamDataList[Number])
                    {
                        // Each float's four bytes are reversed before being appended; the four
                        // blocks below read 4096 bytes, so each entry must hold at least 1024
                        // floats.
                        ByteArray = ByteArray.Concat(BitConverter.GetBytes(Data).Reverse()).ToArray();
                    }

                    for (byte FirNumber = 1; FirNumber <= 4; ++FirNumber)
                    {
                        // Packet layout: unit number, FIR number, then 1024 data bytes, 1026 bytes
                        // in total.
                        Byte[] BeamData = new byte[1024 + 2];

                        BeamData[0] = UnitNumber;
                        BeamData[1] = FirNumber;

                        Array.Copy(ByteArray, 1024 * (FirNumber - 1), BeamData, 2, 1024);

                        DanteControl.DapiErrorCode ErrorCode = DanteControl.DapiErrorCode.AUD_SUCCESS;
                        // The send runs on the thread pool while the await keeps the window
                        // responsive; sends still happen strictly one after another.
                        await Task.Run(() =>
                        {
                            ErrorCode = device.Dante.SetVendorFIRFilter(BeamData);
                        });

                        if (ErrorCode != DanteControl.DapiErrorCode.AUD_SUCCESS)
                        {
                            ProgressState = ProgressBarState.ProgressError;
                            ErrorMessage.ShowCommunicationError(new List<string>() { device.Dante.DeviceName }, WScale, WindowObj, ErrorCode);
                            // Returns with progress below 100 and the state set to error; the
                            // remaining blocks and devices are not sent.
                            return;
                        }

                        // Each block adds 1/(32 × device count); e.g. with two devices each block
                        // adds 1/64, so after 32 blocks Progress reads 50.
                        DoubleProgress += 1.0 / (8 * 4 * Devices.Count);
                        Progress = (int)(DoubleProgress * 100.0);
                    }
                    Number++;
                }
            }

            // Set to 100 explicitly because the floating-point sum may truncate to 99.
            Progress = 100;
            ProgressState = ProgressBarState.ProgressCompleted;
            // The one-second pause keeps the completed bar visible before control returns to the
            // caller.
            await Task.Delay(1000);
        }
    }
}
