/*
 * Holds the state and commands of a WPF update window, with helpers for binding buttons to code.
 * The view model exposes a chosen file name, a scale value and an Activity flag, all raising
 * change notifications. Its open command fills FileName from a file picker. Its download command
 * passes the devices, file name and scale to a modal progress window and closes the update window
 * once that returns. Both command classes wrap a delegate and let WPF's CommandManager decide when
 * to re-query CanExecute.
 */
using System; 
using System.Collections.Generic; 
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

using FenneFen.Model;

using static FenneFen.Properties.Resources;

namespace FenneFen.ViewModel
{
    class UpdateWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Stored as given and handed to the progress window on download.
        /// </summary>
        private readonly List<LA1Device> Devices;

        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling property's name, so the setters pass no argument.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string PropertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }

        public ICommand ButtonOpen { get; set; }
        public ICommand ButtonDownload { get; set; }
        public ICommand ButtonCancel { get; set; }

        private string _FileName;
        public string FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                if (_FileName != value)
                {
                    _FileName = value;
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
        /// False while a modal dialog started by this view model is open and true otherwise, so the
        /// view can bind to it.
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

        public UpdateWindowViewModel(List<LA1Device> Devices, double WScale)
        {
            ButtonOpen = new CommandActionWindow(x =>
            {
                // Cleared before the picker opens. Both the cancel path and the success path set
                // it back to true.
                Activity = false;
                
                // Диалог выбора файла
                var Dialog = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog
                {
                    Title = Select_File,
                    IsFolderPicker = false
                };
                using (Dialog)
                {
                    // Passing x makes the command's window the dialog owner. Any result other than
                    // Ok leaves the previous FileName unchanged.
                    if (Dialog.ShowDialog(x) == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
                    {
                        FileName = Dialog.FileName;
                    }
                    else
                    {
                        Activity = true;
                        return;
                    }
                }

                Activity = true;
            });

            ButtonDownload = new CommandActionWindow(Download);

            ButtonCancel = new CommandActionWindow(x =>
            {
                // Closes whichever window the binding passed as the command parameter.
                x.Close();
            });

            this.Devices = Devices;
            this.WScale = WScale;
            FileName = string.Empty;
            Activity = true;
        }

        private void Download(System.Windows.Window x)
        {
            // Does nothing unless the parameter is the update window, which must become the
            // progress window's owner.
            if (x is not View.UpdateWindow UpdateWindowInst)
                return;

            var ProgressWindow = new View.ProgressWindow(Devices, FileName, WScale)
            {
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                Owner = UpdateWindowInst
            };

            Activity = false;
            // ShowDialog blocks until the progress window closes, so Activity stays false for the
            // whole download. The update window then closes whatever happened inside it.
            ProgressWindow?.ShowDialog();
            Activity = true;

            x.Close();
        }
    }


    public static class ViewModelTool
    {
        // Рекурсивный поиск
        public static T? GetChild<T>(this DependencyObject? DepObj) where T : DependencyObject
        {
            if (DepObj == null)
                return null;

            for (int I = 0; I < VisualTreeHelper.GetChildrenCount(DepObj); I++)
            {
                var Child = VisualTreeHelper.GetChild(DepObj, I);
                // Example: if child 0 is a Border holding a TextBox and child 1 is a TextBox,
                // GetChild<TextBox> returns the one inside the Border, because child 0's subtree
                // is searched first.
                var ChildResult = (Child is T) ? (T)Child : GetChild<T>(Child);

                if (ChildResult != null)
                {
                    return ChildResult;
                }
            }

            return null;
        }
    }


    /// <summary>
    /// Кастомная команда для Button
    /// </summary>
    public class CommandActionObj : ICommand
    {
        private readonly Action<object?> CommandAction;
        private readonly Func<bool>? CanExecuteFunc;

        public CommandActionObj(Action<object?> CommandAction)
        {
            this.CommandAction = CommandAction;
        }

        public CommandActionObj(Action<object?> CommandAction, Func<bool>? CanExecuteFunc)
        {
            this.CommandAction = CommandAction;
            this.CanExecuteFunc = CanExecuteFunc;
        }

        public bool CanExecute(object? parameter)
        {
            // With no predicate given, the command is always enabled.
            if (CanExecuteFunc != null)
                return CanExecuteFunc();
            return true;
        }

        public event EventHandler? CanExecuteChanged
        {
            // Handlers go to CommandManager.RequerySuggested, so WPF re-queries CanExecute after
            // its own input events without this class raising anything.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public void Execute(object? parameter)
        {
            CommandAction(parameter);
        }
    }



    /// <summary>
    /// Кастомная команда для Button
    /// </summary>
    public class CommandActionWindow : ICommand
    {
        private readonly Action<System.Windows.Window> CommandAction;
        private readonly Func<bool>? CanExecuteFunc;

        public CommandActionWindow(Action<System.Windows.Window> CommandAction)
        {
            this.CommandAction = CommandAction;
        }

        public CommandActionWindow(Action<System.Windows.Window> CommandAction, Func<bool>? CanExecuteFunc)
        {
            this.CommandAction = CommandAction;
            this.CanExecuteFunc = CanExecuteFunc;
        }

        public bool CanExecute(object? parameter)
        {
            if (CanExecuteFunc != null)
                return CanExecuteFunc();
            return true;
        }

        public event EventHandler? CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public void Execute(object? parameter)
        {
            // The parameter must be a Window, so bindings pass the hosting window as
            // CommandParameter. Any other type throws InvalidCastException.
            CommandAction((System.Windows.Window)parameter);
        }
    }

}
