/*
 * Calculated double property tied to a child calculation object of type T under the linked object.
 * GetAdditionalCalculation returns the existing child or asks the message bus to create one.
 * DeleteAdditionalCalculation asks the bus to delete that child if it exists. Both need a linked
 * object, which the parameterless constructors leave unset.
 */
using telrara.Buses;
using telrara.Executors;
using System;

namespace telrara.Objects.Properties
{
    /// <summary>
    /// Базовый класс для двойного свойства с дополнительной рассчётной формулой
    /// </summary>
    public abstract class CDoublePropertyWithAdditionalCalculation : CDoublePropertyWithCalc
    {
        public abstract CAdditionalCalculation GetAdditionalCalculation();
        public abstract void DeleteAdditionalCalculation();

        public CDoublePropertyWithAdditionalCalculation()
        {
        }

        public CDoublePropertyWithAdditionalCalculation(string name, IObject linkedObject, string fieldName, CBoolProperty isCalculatedProperty) : base(name, linkedObject, fieldName, isCalculatedProperty)
        {
        }
    }

    public class CDoublePropertyWithAdditionalCalculation<T> :
        CDoublePropertyWithAdditionalCalculation
        where T : CAdditionalCalculation, new()
    {
        public CDoublePropertyWithAdditionalCalculation()
        {
        }

        public CDoublePropertyWithAdditionalCalculation(string name, IObject linkedObject, string fieldName, CBoolProperty isCalculatedProperty) : base(name, linkedObject, fieldName, isCalculatedProperty)
        {
        }

        public override CAdditionalCalculation GetAdditionalCalculation()
        {
            CAdditionalCalculation additionalCalculation = _linkedObject.getChildCast<T>();

            if (additionalCalculation == null)
            {
                // Creation goes through a CREATE_OBJECT query that names T's simple class name and
                // the parent. The new object is read back from the query's Object parameter, so
                // the result can still be null if the query sets none.
                var queryCreateAdditionalCalculation = new CQuery((int)Info.QueryCode.CREATE_OBJECT);

                queryCreateAdditionalCalculation.setParameter("ClassName", typeof(T).Name);
                queryCreateAdditionalCalculation.setParameter("Parent", _linkedObject);

                MessageBus.sendQuery(queryCreateAdditionalCalculation);

                additionalCalculation = queryCreateAdditionalCalculation.getParameter<CAdditionalCalculation>("Object");
            }
            return additionalCalculation;
        }

        public override void DeleteAdditionalCalculation()
        {
            T additionalCalculation = _linkedObject.getChildCast<T>();

            // Does nothing when no child of type T exists.
            if (additionalCalculation != null)
                MessageBus.sendQuery((int)Info.QueryCode.DELETE_OBJECT, "Object", additionalCalculation);
        }
    }
}
