/*
 * Base view model that passes translation keys, with optional format arguments, to the
 * GameTranslator given at construction; subclasses may override either Translate overload.
 */
using MVVM;

namespace UI
{
    public class LocaleViewModel : ViewModelBase
    {
        private readonly GameTranslator _gameTranslator;
        public LocaleViewModel(GameTranslator gameTranslator)
        {
            _gameTranslator = gameTranslator;
        }

        protected virtual string Translate(string key)
        {
            return _gameTranslator.Translate(key);
        }

        protected virtual string Translate(string key, params object[] param)
        {
            return _gameTranslator.Translate(key, param);
        }
    }
}
