/*
 * Turns the factory's per-zone calculation flags into the list of zone types to calculate.
 */
using System.Collections.Generic;
using welravo.BaseClasses.Protection;

namespace welravo.BaseClasses
{
    public static class FactoryExtensions
    {
        /// <summary>
        /// Returns a new list on each call, with one entry per set flag in the fixed order of the
        /// checks below; the list is empty when no flag is set.
        /// </summary>
        public static List<ZoneType> SelectedCalculationZoneTypes(this IFactory factory)
        {
            var calculationZoneTypes = new List<ZoneType>();
            if (factory.IsCalculateRDA) calculationZoneTypes.Add(ZoneType.rdA);
            if (factory.IsCalculateRDB) calculationZoneTypes.Add(ZoneType.rdB);
            if (factory.IsCalculateSO9) calculationZoneTypes.Add(ZoneType.so9);
            if (factory.IsCalculateSO99) calculationZoneTypes.Add(ZoneType.so99);
            if (factory.IsCalculateSO999) calculationZoneTypes.Add(ZoneType.so999);
            if (factory.IsCalculateSphere20) calculationZoneTypes.Add(ZoneType.r20);
            if (factory.IsCalculateSphere30) calculationZoneTypes.Add(ZoneType.r30);
            if (factory.IsCalculateSphere45) calculationZoneTypes.Add(ZoneType.r45);
            if (factory.IsCalculateSphere60) calculationZoneTypes.Add(ZoneType.r60);

            return calculationZoneTypes;
        }
    }
}
