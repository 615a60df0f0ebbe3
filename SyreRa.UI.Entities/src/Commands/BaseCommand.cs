using System;
using System.Threading.Tasks;
using SyreRa.UI.Entities.Interfaces.Common;

namespace SyreRa.UI.Entities.Commands
{
    /// <summary>
    /// Command built from a task or an action, with or without a parameter. While the task of a
    /// command runs, CanExecute answers false, so a second tap, a resume or a document change
    /// does not start the same work twice.
    /// </summary>
    public class BaseCommand : IBaseCommand
    {
        #region Fields

        private readonly Func<object, Task> _execute;
        private readonly Func<object, bool> _canExecute;
        private bool _isExecuting;

        #endregion

        #region Constructors

        private BaseCommand(Func<object, Task> execute, Func<object, bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        #endregion

        #region Events

        /// <inheritdoc />
        public event EventHandler CanExecuteChanged;

        #endregion

        #region Factory Methods

        /// <summary>
        /// Builds a command that runs the task and ignores the command parameter.
        /// </summary>
        public static BaseCommand FromTask(Func<Task> execute, Func<bool> canExecute = null)
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));

            return new BaseCommand(_ => execute(), canExecute == null ? null : _ => canExecute());
        }

        /// <summary>
        /// Builds a command that hands the command parameter to the task as it is.
        /// </summary>
        public static BaseCommand FromTask(Func<object, Task> execute, Func<object, bool> canExecute = null)
        {
            return new BaseCommand(execute, canExecute);
        }

        /// <summary>
        /// Builds a command whose parameter is a T. A parameter of another type, null included,
        /// reaches the task as default(T).
        /// </summary>
        public static BaseCommand FromTask<T>(Func<T, Task> execute, Func<T, bool> canExecute = null)
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));

            return new BaseCommand(parameter => execute(ToParameter<T>(parameter)),
                canExecute == null ? null : parameter => canExecute(ToParameter<T>(parameter)));
        }

        /// <summary>
        /// Builds a command that runs the action with the command parameter.
        /// </summary>
        public static BaseCommand FromAction(Action<object> execute, Func<object, bool> canExecute = null)
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));

            return new BaseCommand(parameter =>
            {
                execute(parameter);
                return Task.CompletedTask;
            }, canExecute);
        }

        #endregion

        #region ICommand

        /// <summary>
        /// False while the command's task runs; otherwise the predicate's answer, or true when
        /// there is none.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            if (_isExecuting)
                return false;

            return _canExecute?.Invoke(parameter) ?? true;
        }

        /// <summary>
        /// Runs the task when CanExecute allows it and does nothing otherwise. Nothing awaits a
        /// command started from the UI, so a failure of its task is written to the debug output
        /// instead of ending the app.
        /// </summary>
        public async void Execute(object parameter)
        {
            try
            {
                await ExecuteAsync(parameter);
            }
            catch (Exception exception)
            {
                System.Diagnostics.Debug.WriteLine(exception);
            }
        }

        /// <summary>
        /// Runs the task when CanExecute allows it and completes when the task does.
        /// </summary>
        public async Task ExecuteAsync(object parameter)
        {
            if (!CanExecute(parameter))
                return;

            _isExecuting = true;
            RaiseCanExecuteChanged();

            try
            {
                await _execute(parameter);
            }
            finally
            {
                _isExecuting = false;
                RaiseCanExecuteChanged();
            }
        }

        /// <inheritdoc />
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, System.EventArgs.Empty);
        }

        #endregion

        #region Private Methods

        private static T ToParameter<T>(object parameter)
        {
            return parameter is T value ? value : default;
        }

        #endregion
    }
}
