/*
 * Keeps models as a set stored in a dictionary keyed by each model's HashKey, so two models with
 * equal keys count as one member. The public Add reports a duplicate by returning false, and
 * AddRange and the sequence constructor skip such duplicates, while the ICollection Add throws
 * instead. Lookups, Contains and Remove all go through the key rather than the instance, and
 * positional access walks the dictionary's enumeration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class ModelList<TModel> : ISet<TModel> where TModel : Model
    {
        /// <summary>
        /// The key's own Equals and GetHashCode decide what counts as a duplicate, and a null
        /// HashKey makes the dictionary calls throw.
        /// </summary>
        private Dictionary<object, TModel> _itemsDic;
        
        public ModelList()
        {
            _itemsDic = new Dictionary<object, TModel>();
        }

        /// <summary>
        /// Duplicate keys in models are skipped silently, keeping the first one, and a null entry
        /// throws.
        /// </summary>
        public ModelList(IEnumerable<TModel> models) : this()
        {
            foreach (var founditem in models)
            {
                Add(founditem);
            }
        }

        public int Count => _itemsDic.Count;

        public bool IsReadOnly => false;

        /// <summary>
        /// Returns null instead of throwing when no model has this key.
        /// </summary>
        public TModel GetById(object id)
        {
            if (_itemsDic.ContainsKey(id))
            {
                return _itemsDic[id];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// ElementAt walks the dictionary from the start, so index order is its enumeration order
        /// and each access takes up to Count steps; an out-of-range index throws.
        /// </summary>
        public TModel this[int index] => _itemsDic.ElementAt(index).Value; 
        /// <summary>
        /// Returns how many items were new; for [a, b, c] where c shares a's key, the result is 2.
        /// </summary>
        public int AddRange(IEnumerable<TModel> items)
        {
            int addedcount = 0;
            foreach (var item in items)
            {
                if(Add(item))
                {
                    addedcount++;
                }
            }
            return addedcount;
        }
        /// <summary>
        /// An existing model with the same key is kept, and the new one is not stored.
        /// </summary>
        public bool Add(TModel item)
        {
            if (item is null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            if (_itemsDic.ContainsKey(item.HashKey))
            {
                return false;
            }
            _itemsDic.Add(item.HashKey, item);
            return true;
        }

        public void Clear()
        {
            _itemsDic.Clear();
        }

        /// <summary>
        /// Membership is by key, so a different instance with an equal HashKey counts as contained.
        /// </summary>
        public bool Contains(TModel item)
        {
            if (item is null)
            {
                return false;
            }
            return _itemsDic.ContainsKey(item.HashKey);
        }
        public bool ContainsKey(object key)
        {
            return _itemsDic.ContainsKey(key);
        }
        public void CopyTo(TModel[] array, int arrayIndex)
        {
            if (array == null) throw new ArgumentNullException("array");
            if (arrayIndex < 0) throw new ArgumentOutOfRangeException("arrayIndex");
            if (array.Rank > 1) throw new ArgumentException("array is multidimensional.");
            // Items are written in indexer order, starting at arrayIndex.
            if ((array.Length - arrayIndex) < this.Count) throw new ArgumentException("Not enough elements after index in the destination array.");
            for (int i = 0; i < this.Count; ++i)
            {
                array.SetValue(this[i], i + arrayIndex);
            }
        }

        public void ExceptWith(IEnumerable<TModel> other)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Yields the stored models in the same order the indexer uses.
        /// </summary>
        public IEnumerator<TModel> GetEnumerator()
        {
            return _itemsDic.Values.GetEnumerator();
        }

        public void IntersectWith(IEnumerable<TModel> other)
        {
            throw new NotImplementedException();
        }

        public bool IsProperSubsetOf(IEnumerable<TModel> other)
        {
            throw new NotImplementedException();
        }

        public bool IsProperSupersetOf(IEnumerable<TModel> other)
        {
            throw new NotImplementedException();
        }

        public bool IsSubsetOf(IEnumerable<TModel> other)
        {
            throw new NotImplementedException();
        }

        public bool IsSupersetOf(IEnumerable<TModel> other)
        {
            throw new NotImplementedException();
        }

        public bool Overlaps(IEnumerable<TModel> other)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Removes whatever model is stored under item's key, which may be another instance with
        /// the same HashKey.
        /// </summary>
        public bool Remove(TModel item)
        {
            if (item is null)
            {
                return false;
            }
            if (!_itemsDic.ContainsKey(item.HashKey))
            {
                return false;
            }
            _itemsDic.Remove(item.HashKey);
            return true;
        }

        public bool SetEquals(IEnumerable<TModel> other)
        {
            throw new NotImplementedException();
        }

        public void SymmetricExceptWith(IEnumerable<TModel> other)
        {
            throw new NotImplementedException();
        }

        public void UnionWith(IEnumerable<TModel> other)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reached only through an ICollection&lt;TModel&gt; reference; unlike the public Add, a
        /// duplicate key throws InvalidOperationException instead of returning false.
        /// </summary>
        void ICollection<TModel>.Add(TModel item)
        {
            if (item is null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            if (_itemsDic.ContainsKey(item.HashKey))
            {
                throw new InvalidOperationException($"There is already a model with key '{item.HashKey}.");
            }
            _itemsDic.Add(item.HashKey, item);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _itemsDic.Values.GetEnumerator();
        }
        public override string ToString()
        {
            return $"Count: {Count}";
        }
    }
}
