/*
 * Abstract controller base that holds one model reference, which can be read and replaced through
 * Model.
 */
using telrara.Model;

namespace telrara.Modules
{
    public abstract class CModuleController
    {
        protected IModel _model;
        ///<summary>Модель.</summary>
        public IModel Model
        {
            get { return _model; }
            set { _model = value; }
        }
    }
}
