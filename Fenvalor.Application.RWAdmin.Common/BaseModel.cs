/*
 * Base for serializable models that raise change notifications and carry their own validation
 * errors. Setting a property through SetPropertyValue stores the new value, empties ErrorMessages,
 * raises PropertyChanged and then calls the derived Validate, which is expected to fill
 * ErrorMessages again.
 */
namespace Fenvalor.Application.RWAdmin.Common
{
    using System;
    using System.Xml.Serialization;

    using Microsoft.Practices.Prism.ViewModel;

    [Serializable]
    public abstract class BaseModel : NotificationObject
    {
        #region Methods

        public abstract void Validate();

        #endregion

        #region Properties

        [XmlIgnore]
        public ErrorDictionary ErrorMessages
        {
            get
            {
                return _errorMessages;
            }
        }

        #endregion

        #region Members
        
        [XmlIgnore]
        private ErrorDictionary _errorMessages = new ErrorDictionary();

        #endregion

        #region Protected Methods

        protected override void RaisePropertyChanged(string propertyName)
        {
            // Prism checks the name against this object's properties, so a misspelled name fails
            // here instead of notifying nothing.
            PropertySupport.VerifyPropertyName<BaseModel>(this, propertyName);
            base.RaisePropertyChanged(propertyName);
        }

        protected virtual bool SetPropertyValue<T>(ref T oldValue, T newValue, string propertyName)
        {
            // An unchanged value, including default to default, returns false with no notification
            // and no validation.
            if (Equals(oldValue, default(T)) && Equals(newValue, default(T)) || Equals(oldValue, newValue)) return false;

            oldValue = newValue;

            ErrorMessages.Clear();

            RaisePropertyChanged(propertyName);

            Validate();

            return true;
        }

        #endregion
    }
}
