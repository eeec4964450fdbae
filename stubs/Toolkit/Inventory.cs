// Stand-in for the studio toolkit's inventory: typed counts (transaction units) that can be rewarded and paid.
using System;
using System.Collections.Generic;

namespace TORVEVIK.UnityToolkit.Inventory
{
    /// <summary>
    /// A type made of a category and a string id; two types are equal when both match, so types
    /// read back from a save match the ones built in code.
    /// </summary>
    [Serializable]
    public class TUTypeStrId<TCat>
    {
        public TCat category;
        public string id;

        public TUTypeStrId(TCat category, string id)
        {
            this.category = category;
            this.id = id;
        }

        public override bool Equals(object obj)
        {
            return obj is TUTypeStrId<TCat> other
                   && EqualityComparer<TCat>.Default.Equals(category, other.category)
                   && (id ?? "") == (other.id ?? "");
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(category, id ?? "");
        }
    }

    [Serializable]
    public class TransactionUnit<T>
    {
        public T type;
        public long count;

        public TransactionUnit(T type, long count)
        {
            this.type = type;
            this.count = count;
        }
    }

    [Serializable]
    public class TransactionUnitList<TU>
    {
        public List<TU> units = new List<TU>();
    }

    /// <summary>
    /// One count per type; a type never set counts 0.
    /// </summary>
    [Serializable]
    public class Inventory<T>
    {
        public List<TransactionUnit<T>> units = new List<TransactionUnit<T>>();

        public long GetCount(T type)
        {
            TransactionUnit<T> unit = Find(type);
            return unit != null ? unit.count : 0;
        }

        public void SetCount(T type, long count)
        {
            TransactionUnit<T> unit = Find(type);
            if (unit == null)
            {
                units.Add(new TransactionUnit<T>(type, count));
            }
            else
            {
                unit.count = count;
            }
        }

        public void AddReward(T type, long count)
        {
            SetCount(type, GetCount(type) + count);
        }

        /// <summary>
        /// Deducts the cost and returns true when the inventory holds enough; otherwise changes
        /// nothing and returns false.
        /// </summary>
        public bool PayCost(TransactionUnit<T> cost)
        {
            long owned = GetCount(cost.type);
            if (owned < cost.count)
            {
                return false;
            }
            SetCount(cost.type, owned - cost.count);
            return true;
        }

        private TransactionUnit<T> Find(T type)
        {
            return units.Find(u => Equals(u.type, type));
        }
    }
}
