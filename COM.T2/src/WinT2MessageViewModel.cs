/*
 * Keeps one shared observable list of T2 message models and appends to it on a stored WPF
 * dispatcher. AddModel adds nothing until GetInstance has received a non-null dispatcher; later
 * non-null ones replace it. DestroyInstance keeps the dispatcher, so the next GetInstance starts a
 * new, empty list.
 */
using HSUCF.WPF.Core;
using COM.Model.TradeModel;
using System;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows.Threading;

namespace COM.T2
{
    public class WinT2MessageViewModel : ViewModelBase
    {
        static Dispatcher currentDispather;

        private WinT2MessageViewModel()
        {
            LstT2Msg = new ObservableCollection<WinT2MessageModel>();
        }

        private static WinT2MessageViewModel vm = null;
        public static WinT2MessageViewModel GetInstance(Dispatcher dispather)
        {
            if (vm == null)
            {
                vm = new WinT2MessageViewModel();
            }
            if (dispather != null)
            {
                currentDispather = dispather;
            }
            return vm;
        }

        public static void DestroyInstance()
        {
            vm = null;
        }

        public ObservableCollection<WinT2MessageModel> LstT2Msg
        {
            get
            {
                return GetValue<ObservableCollection<WinT2MessageModel>>(() => LstT2Msg);
            }
            set
            {
                SetValue<ObservableCollection<WinT2MessageModel>>(() => LstT2Msg, value);
            }
        }

        public void AddModel(WinT2MessageModel model)
        {
            if (vm != null && currentDispather != null)
            {
                // BeginInvoke queues the add on the dispatcher's thread and returns at once, so
                // callers on any thread change the bound list only on that thread.
                currentDispather.BeginInvoke(new Action(() => { LstT2Msg.Add(model); }));
                
            }
        }
        public static bool CanAddModel()
        {
            if (vm == null)
                return false;
            return true;
        }
    }
}
