/*
 * Adapts an instrument's enabled check and select action to ICommand so a KeyBinding can invoke
 * them: CanExecute calls the enabled delegate and Execute calls the select delegate, both ignoring
 * the command parameter.
 */
using System;
using System.Windows.Input;
using telrara.Model;

namespace telrara.Instruments
{
    public class CInstrumentHotKeyCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public delegate bool IsEnabledDelegate();
        public delegate void SelectDelegate();

        private readonly IsEnabledDelegate IsEnabled;
        private readonly SelectDelegate Select;

        public CInstrumentHotKeyCommand(IsEnabledDelegate isEnabledDelegate, SelectDelegate selectDelegate)
        {
            IsEnabled = isEnabledDelegate;
            Select = selectDelegate;
        }

        public bool CanExecute(object parameter)
        {
            return IsEnabled();
        }

        public void Execute(object parameter)
        {
            Select();
        }
    }
}
