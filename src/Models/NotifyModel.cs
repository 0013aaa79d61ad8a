/*
 * Gives models a Set helper that stores a new field value and raises PropertyChanged with the
 * calling property's name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace talbeno.Models
{
    /// <summary>
    /// 属性变化通知
    /// </summary>
    public class NotifyModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            // Assigns and notifies on every call, even when the value is unchanged.
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
