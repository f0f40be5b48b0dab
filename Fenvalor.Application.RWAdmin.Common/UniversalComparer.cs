using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Reflection;

namespace Fenvalor.Application.RWAdmin.Common
{
    /// <summary>
    /// Base Comparer class that accepts a sort expression in the format of:
    /// PropertyName [ASC|DESC](,PropertyName [ASC|DESC]).
    /// </summary>
    public class UniversalComparerBase
    {
        /// <summary>
        /// Members match case-insensitively, static or instance, public or not.
        /// </summary>
        private const BindingFlags MemberBindingFlags = BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        private const MemberTypes MemberBindingTypes = MemberTypes.Property | MemberTypes.Field;
        private const char Delimiter = ',';
        private const char SubDelimiter = ' ';
        private const char PropertyDelimiter = '.';
        private const string Ascending = "ASC";
        private const string Descending = "DESC";
        private const int ComparerEqual = 0;

        private NameValueCollection mSortPropertyName = new NameValueCollection();
        private NameValueCollection mSortOrder = new NameValueCollection();

        /// <summary>
        /// Constructor accepting name-value sort expression,
        /// example: AddressLine1 DESC, City ASC.
        /// </summary>
        /// <param name="sortExpression"></param>
        protected UniversalComparerBase(string sortExpression)
        {
            // A null expression throws a null reference here, and a blank one throws
            // ArgumentNullException.
            if (string.IsNullOrEmpty(sortExpression.Trim()))
                throw new System.ArgumentNullException("sortExpression");

            // Split multiple comparers
            string[] _sortExpressions = sortExpression.Split(Delimiter);
            string _sortOrder;
            string _sortExpression;

            // Split out name-value
            string[] _sortFields;
            foreach (string _expression in _sortExpressions)
            {
                _sortOrder = Ascending;

                _sortFields = _expression.Trim().Split(SubDelimiter);
                // Any second word containing "DESC" in any case means descending; anything else
                // means ascending.
                if ((_sortFields.Length > 1) && (_sortFields[1].ToUpper(CultureInfo.InvariantCulture).IndexOf(Descending) != -1))
                    _sortOrder = Descending;

                if (_sortFields[0].Length > 0)
                {
                    // Names are added in expression order, which sets the tie-break order.
                    mSortPropertyName.Add(_sortFields[0], _sortFields[0]);
                    // Only ascending keys are stored, so a missing entry means descending.
                    if (_sortOrder == Ascending)
                        mSortOrder.Add(_sortFields[0], _sortOrder);
                }
                _sortFields = null;
            }
        }

        /// <summary>
        /// Comparer that inspects the provided use of sortable objects and performs a comparison.
        /// </summary>
        /// <param name="x">x object</param>
        /// <param name="y">y object</param>
        /// <returns></returns>
        protected int ProtectedCompare(object x, object y)
        {
            int _returnValue = ComparerEqual;

            string[] _sortProperties;
            object _base;
            object _compareTo;
            MemberInfo[] _xMember;
            MemberInfo[] _yMember;

            // Enumerating the collection yields its keys, which are the property names.
            foreach (string _sortPropertyName in mSortPropertyName)
            {
               
                _base = x;
                _compareTo = y;
                _sortProperties = _sortPropertyName.Split(PropertyDelimiter);

                // Support deep binding to columns, "Order.OrderNumber"
                for (int _loop = 0; _loop < _sortProperties.Length; _loop++)
                {
                    // Get field or property via search of x's type
                    _xMember = _base.GetType().GetMember(_sortProperties[_loop], MemberBindingTypes, MemberBindingFlags);
                    // Each dotted step is looked up on the runtime types of both values, so
                    // "Order.OrderNumber" reads Order and then OrderNumber.
                    _yMember = _compareTo.GetType().GetMember(_sortProperties[_loop], MemberBindingTypes, MemberBindingFlags);

                    if ((_xMember.Length > 0) && (_yMember.Length > 0))
                    {
                        // A null value reached before the last step throws on the next lookup.
                        _base = (_xMember[0].MemberType == MemberTypes.Property) ? ((PropertyInfo)_xMember[0]).GetValue(_base, null) : ((FieldInfo)_xMember[0]).GetValue(_base);
                        _compareTo = (_yMember[0].MemberType == MemberTypes.Property) ? ((PropertyInfo)_yMember[0]).GetValue(_compareTo, null) : ((FieldInfo)_yMember[0]).GetValue(_compareTo);
                    }
                    else
                        throw new System.ArgumentException("Unable to locate objects in sort expression.");
                }

                // The operands are swapped: with no stored order (descending) it compares y to x,
                // and ascending compares x to y.
                System.IComparable _compObject1 = _compareTo as System.IComparable;
                System.IComparable _compObject2 = _base as System.IComparable;


                // If either value is not comparable or is null, this key is treated as equal and
                // the next key decides.
                if ((_compObject1 != null) && (_compObject2 != null))
                {
                    if (mSortOrder[_sortPropertyName] == null)
                        _returnValue = _compObject1.CompareTo(_compObject2);
                    else
                        _returnValue = _compObject2.CompareTo(_compObject1);
                }

                // Later keys are consulted only while earlier ones tie.
                if (_returnValue != ComparerEqual)
                    break;
            }

            return _returnValue;
        }
    }

    /// <summary>
    /// Generic, universal comparer object utility class.
    /// </summary>
    public class UniversalComparer : UniversalComparerBase, IComparer
    {
        /// <summary>
        /// Constructor accepting name-value sort expression,
        /// example: AddressLine1 DESC, City ASC.
        /// </summary>
        /// <param name="sortExpression"></param>
        public UniversalComparer(string sortExpression)
            : base(sortExpression)
        {
        }

        /// <summary>
        /// IComparer.Compare() method implementation
        /// </summary>
        /// <param name="x">x object</param>
        /// <param name="y">y object</param>
        /// <returns></returns>
        public int Compare(object x, object y)
        {
            return this.ProtectedCompare(x, y);
        }
    }

    /// <summary>
    /// Generic, universal comparer object utility class.
    /// </summary>
    public class UniversalComparer<T> : UniversalComparerBase, IComparer<T>
    {
        /// <summary>
        /// Constructor accepting name-value sort expression,
        /// example: AddressLine1 DESC, City ASC.
        /// </summary>
        /// <param name="sortExpression"></param>
        public UniversalComparer(string sortExpression)
            : base(sortExpression)
        {
        }

        /// <summary>
        /// IComparer.Compare() method implementation
        /// </summary>
        /// <param name="x">x object</param>
        /// <param name="y">y object</param>
        /// <returns></returns>
        public int Compare(T x, T y)
        {
            return this.ProtectedCompare(x, y);
        }
    }
}
