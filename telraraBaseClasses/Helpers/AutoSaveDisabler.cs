/*
 * Suspends project autosave while an instance lives, counting nested instances per model in a
 * shared static dictionary so only the first pauses autosave and only the last disposed resumes
 * it.
 */
using System;
using System.Collections.Generic;
using telrara.Model;

namespace telrara.Helpers
{
    /// <summary>
    /// Приостанавливает автосохранение проекта на время своего существования:
    /// using (new AutoSaveDisabler(model)) { ... }
    /// Вложенные блокировки одной модели допускаются: автосохранение возобновляет последняя из них
    /// </summary>
    public class AutoSaveDisabler : IDisposable
    {
        private static readonly Dictionary<IModel, int> _counters = new Dictionary<IModel, int>();

        private IModel _model;

        public AutoSaveDisabler(IModel model)
        {
            _model = model;
            if (_model == null)
                return;

            // The lock guards the counter dictionary shared by all instances across threads.
            lock (_counters)
            {
                int count;
                _counters.TryGetValue(_model, out count);
                _counters[_model] = count + 1;
                if (count == 0)
                    _model.PauseTimeAutoSaveProject();
            }
        }

        public void Dispose()
        {
            if (_model == null)
                return;

            lock (_counters)
            {
                int count;
                _counters.TryGetValue(_model, out count);
                // A count of one or a missing entry both end the last block: the entry is removed
                // and autosave resumed.
                if (count <= 1)
                {
                    _counters.Remove(_model);
                    _model.ResumeTimeAutoSaveProject();
                }
                else
                {
                    _counters[_model] = count - 1;
                }
            }

            // Clearing the model makes a second Dispose do nothing, so the counter is not
            // decremented twice.
            _model = null;
        }
    }
}
