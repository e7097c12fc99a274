/*
 * Base for objects that raise PropertyChanged: subclasses keep each property in a backing field
 * and call SetProperty from the setter, which updates the field and raises the event only when the
 * value really changed.
 */
using System;
using System.ComponentModel;

namespace IXRARIO.Platform.Common
{
    /// <summary>
    /// 可通知属性的抽象描述
    /// </summary>
    public abstract class NotifiableProperty : INotifyPropertyChanged
    {
        private PropertyChangedEventHandler propertyChangedHandler_;

        [Browsable(false)]
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                propertyChangedHandler_ += value;
            }
            remove
            {
                propertyChangedHandler_ -= value;
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if(object.ReferenceEquals(propertyChangedHandler_, null))
            {
                return;
            }

            propertyChangedHandler_(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetProperty<T>(string propertyName, ref T oldValue, T newValue)
        {
            // 检查属性值修改
            bool isChanged = object.ReferenceEquals(oldValue, null) && (object.ReferenceEquals(newValue, null) == false);
            // Two nulls count as unchanged; for two non-null values Equals decides, so setting 5
            // over 5 returns false and raises nothing.
            isChanged = isChanged || ((object.ReferenceEquals(oldValue, null) == false) && object.ReferenceEquals(newValue, null));
            isChanged = isChanged || ((object.ReferenceEquals(oldValue, null) == false) && (object.ReferenceEquals(newValue, null) == false) && (oldValue.Equals(newValue) == false));

            // The field is written before the event fires, so handlers that read the property see
            // the new value.
            if(isChanged == true)
            {
                // 更新属性值
                oldValue = newValue;
                // 通知属性被修改
                OnPropertyChanged(propertyName);
            }

            return isChanged;
        }
    }
}
