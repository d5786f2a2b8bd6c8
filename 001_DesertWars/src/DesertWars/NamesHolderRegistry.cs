/*
 * Maps unit ids to display names. The first name registered for an id is kept. A lookup of a
 * missing id logs an error and returns the text Undefined.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DesertWars
{
    public class NamesHolderRegistry
    {
        /// <summary>
        /// Compares ints by value and hashes each int to itself, which gives the same result as the
        /// default int comparer.
        /// </summary>
        private class NamesHolderEqualityComparer : IEqualityComparer<int>
        {
            public bool Equals(int x, int y)
            {
                return x == y;
            }

            public int GetHashCode(int obj)
            {
                return obj;
            }
        }
        
        private Dictionary<int, string> _namesHolder = new Dictionary<int, string>(new NamesHolderEqualityComparer());

        public void RegisterUnit(int unitId, string name)
        {
            // Carriage returns are stripped before the duplicate check. A second registration for
            // the same id leaves the first name in place.
            name = name.Replace("\r", string.Empty);
            
            if (_namesHolder.ContainsKey(unitId))
            {
                return;
            }
            _namesHolder.Add(unitId, name);
        }

        public void UnregisterUnit(int unitId)
        {
            if (!_namesHolder.ContainsKey(unitId))
            {
                Debug.LogError("No unit with id " + unitId + ". Can't unregister name");
                return;
            }
            _namesHolder.Remove(unitId);
        }

        public string GetUnitName(int unitId)
        {
            if (!_namesHolder.ContainsKey(unitId))
            {
                Debug.LogError("No unit registered with id " + unitId);
                return "Undefined";
            }
            return _namesHolder[unitId];
        }
    }
}
