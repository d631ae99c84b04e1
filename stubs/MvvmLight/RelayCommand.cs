// Stand-in for MvvmLight's RelayCommand and RelayCommand<T> (GalaSoft.MvvmLight.Command), handing on to CommunityToolkit.Mvvm.
using System;
using System.Windows.Input;

namespace GalaSoft.MvvmLight.Command
{
    public class RelayCommand : ICommand
    {
        readonly CommunityToolkit.Mvvm.Input.RelayCommand _command;

        public RelayCommand(Action execute)
        {
            // This stub holds the action by a strong reference, whereas MvvmLight keeps it in a
            // weak reference unless keepTargetAlive is passed.
            _command = new CommunityToolkit.Mvvm.Input.RelayCommand(execute);
        }

        public event EventHandler CanExecuteChanged
        {
            add { _command.CanExecuteChanged += value; }
            remove { _command.CanExecuteChanged -= value; }
        }

        public bool CanExecute(object parameter) => _command.CanExecute(parameter);

        public void Execute(object parameter) => _command.Execute(parameter);
    }

    public class RelayCommand<T> : ICommand
    {
        readonly CommunityToolkit.Mvvm.Input.RelayCommand<T> _command;

        public RelayCommand(Action<T> execute)
        {
            _command = new CommunityToolkit.Mvvm.Input.RelayCommand<T>(execute);
        }

        public event EventHandler CanExecuteChanged
        {
            add { _command.CanExecuteChanged += value; }
            remove { _command.CanExecuteChanged -= value; }
        }

        public bool CanExecute(object parameter) => _command.CanExecute(parameter ?? default(T));

        // as MvvmLight does, a null parameter runs the command with default(T), also for value types
        public void Execute(object parameter) => _command.Execute(parameter ?? default(T));
    }
}
