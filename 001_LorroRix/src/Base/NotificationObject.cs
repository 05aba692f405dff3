/*
 * Base for bindable objects. Subclasses call RaisePropertyChanged with a property name so that
 * bindings read that property again.
 */
using System.ComponentModel;

namespace LorroRix.Base
{
    public class NotificationObject : INotifyPropertyChanged
    {
        /// <summary>
        /// 属性变化事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 属性变化通知方法
        /// </summary>
        /// <param name="propertyName"></param>
        public void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, and raising it would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this,new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
