/*
 * A typed list of VariableBinding objects built on CollectionBase, with Add overloads that create
 * bindings from an OID string or an arc array. Its enumerator wraps the base list enumerator so
 * that foreach yields VariableBinding items. AsnPduSequence and SnmpV1Trap iterate it this way
 * when encoding bindings.
 */
using System;
using System.Collections;

namespace Solderex.Core.Snmp.Engine
{
    /// <summary>
    /// This is a class for handling variable Bindings in strongly typed manner.
    /// </summary>
	[Serializable]
    public class VariableBindings : CollectionBase
    {
        public VariableBindings()
        {
        }

        /// <summary>
        /// Copies the references from the given list, not the bindings themselves; a null argument
        /// throws NullReferenceException.
        /// </summary>
        public VariableBindings(VariableBindings aValue)
        {
            AddRange(aValue);
        }

        public VariableBindings(VariableBinding[] aValue)
        {
            AddRange(aValue);
        }

        public VariableBinding this[Int32 index]
        {
            get { return ((VariableBinding)List[index]); }
            set { List[index] = value; }
        }

        public Int32 Add(VariableBinding aValue)
        {
            return List.Add(aValue);
        }

        /// <summary>
        /// The new binding's value is an AsnNull.
        /// </summary>
        public Int32 Add(String aOid)
        {
            return List.Add(new VariableBinding(aOid));
        }

		[CLSCompliant(false)]
        public Int32 Add(uint[] aOid)
        {
            return List.Add(new VariableBinding(aOid));
        }

        public Int32 Add(String aOid, AsnBase aValue)
        {
            return List.Add(new VariableBinding(aOid, aValue));
        }

        /// <summary>
        /// Adds items in array order, one Add per element.
        /// </summary>
        public void AddRange(VariableBinding[] aValue)
        {
            for (int i = 0; i < aValue.Length; i++)
            {
                Add(aValue[i]);
            }
        }

        public void AddRange(VariableBindings aValue)
        {
            for (int i = 0; i < aValue.Count; i++)
            {
                Add(aValue[i]);
            }
        }

        public Boolean Contains(VariableBinding aValue)
        {
            return List.Contains(aValue);
        }

        public void CopyTo(VariableBinding[] array, int index)
        {
            List.CopyTo(array, index);
        }

        public Int32 IndexOf(VariableBinding aValue)
        {
            return List.IndexOf(aValue);
        }

        public void Insert(Int32 index, VariableBinding aValue)
        {
            List.Insert(index, aValue);
        }

        /// <summary>
        /// Hides the base method, so foreach over a VariableBindings variable gets this enumerator;
        /// calls made through IEnumerable still reach CollectionBase.
        /// </summary>
        new public System.Collections.IEnumerator GetEnumerator()
        {
            return new VariableBindingEnumerator(this);
        }

        public void Remove(VariableBinding aValue)
        {
            List.Remove(aValue);
        }

        /// <summary>
        /// Forwards each call to the underlying list enumerator; the typed Current only adds a
        /// cast. Changing the list during enumeration makes that enumerator throw
        /// InvalidOperationException.
        /// </summary>
        internal class VariableBindingEnumerator : System.Collections.IEnumerator
        {
            private System.Collections.IEnumerator baseEnumerator;

            public VariableBindingEnumerator(VariableBindings mappings)
            {
                // The cast reaches CollectionBase's enumerator rather than the hiding method
                // above, so this does not recurse.
                this.baseEnumerator = ((IEnumerable)mappings).GetEnumerator();
            }

            public VariableBinding Current
            {
                get
                {
                    return (VariableBinding)(baseEnumerator.Current);
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return baseEnumerator.Current;
                }
            }

            /// <summary>
            /// The public and explicit interface members behave identically.
            /// </summary>
            public bool MoveNext()
            {
                return baseEnumerator.MoveNext();
            }

            bool IEnumerator.MoveNext()
            {
                return baseEnumerator.MoveNext();
            }

            public void Reset()
            {
                baseEnumerator.Reset();
            }

            void IEnumerator.Reset()
            {
                baseEnumerator.Reset();
            }
        }
    }
}
