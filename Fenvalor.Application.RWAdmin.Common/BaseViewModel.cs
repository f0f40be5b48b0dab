/*
 * Builds view-model validation on top of BaseModel. A view model is valid only when it and every
 * data model listed in PropertyMap have no errors. It answers WPF IDataErrorInfo lookups by
 * checking its own ErrorMessages first and then forwarding mapped column names to the child data
 * model's indexer. Derived classes fill PropertyMap in RegisterPropertyMap and refresh their
 * commands in RaiseCommands, which ValidateState calls after every recomputation.
 */
namespace Fenvalor.Application.RWAdmin.Common
{
    using System.Collections.Generic;
    using System.ComponentModel;

    public abstract class BaseDataModel : BaseModel
    {
        public string this[string property]
        {
            get
            {
                string returnValue;

                ErrorMessages.TryGetValue(property, out returnValue);

                return returnValue;
            }
        }
    }

    /// <summary>
    /// Points a view-model column name at one property of a child data model, so the view model's
    /// indexer can report that child's error.
    /// </summary>
    public class DataModelPropertyMap
    {
        #region Members

        BaseDataModel _dataModel;
        
        string _property;

        #endregion

        #region Properties

        public BaseDataModel DataModel
        {
            get { return _dataModel; }
            set { _dataModel = value; }
        }

        public string Property
        {
            get { return _property; }
            set { _property = value; }
        }

        #endregion

        #region Constructors

        public DataModelPropertyMap(BaseDataModel dataModel, string property)
        {
            DataModel = dataModel;
            Property = property;
        }

        #endregion
    }

    public abstract class BaseViewModel : BaseModel, IDataErrorInfo
    {
        #region Methods

        protected abstract void RegisterPropertyMap();
        protected abstract void RaiseCommands();

        #endregion

        #region Properties

        public Dictionary<string, DataModelPropertyMap> PropertyMap { get { return _propertyMap; } }
        bool _isValid;
        public bool IsValid { get { return _isValid; } }

        #endregion

        #region Members

        private Dictionary<string, DataModelPropertyMap> _propertyMap = new Dictionary<string, DataModelPropertyMap>();
        
        #endregion

        #region Protected Methods

        /// <summary>
        /// Unlike the base version, this recomputes IsValid even when the value did not change, and
        /// it reports true in every case.
        /// </summary>
        protected override bool SetPropertyValue<T>(ref T oldValue, T newValue, string propertyName)
        {
            base.SetPropertyValue(ref oldValue, newValue, propertyName);
            ValidateState();
            return true;
        }

        #endregion

        #region Public Methods

        public virtual void ValidateState()
        {
            // Example: no own errors and one mapped model holding one error gives IsValid false;
            // RaiseCommands runs either way.
            _isValid = ErrorMessages.Count == 0;

            if (_isValid)
            {
                foreach (var item in PropertyMap.Values)
                {
                    if (item.DataModel.ErrorMessages.Count > 0)
                    {
                        _isValid = false;
                        break;
                    }
                }
            }

            RaiseCommands();
        }

        #endregion

        #region IDataErrorInfo Implementation

        public string Error { get { return null; } }

        public virtual string this[string columnName]
        {
            get
            {
                string returnValue;

                // Self
                if (ErrorMessages.TryGetValue(columnName, out returnValue))
                    return returnValue;

                // Children, who in turn have their own errors
                DataModelPropertyMap item;
                // Example: column "Name" mapped to (customer, "LastName") returns
                // customer["LastName"]; a name found in neither dictionary yields null, meaning no
                // error.
                if (_propertyMap.TryGetValue(columnName, out item))
                    return item.DataModel[item.Property];

                return null;
            }
        }

        #endregion
    }
}
