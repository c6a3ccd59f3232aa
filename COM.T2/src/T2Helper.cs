using System;
using System.Collections.Generic;
using System.Data;
using COM.Model.TradeModel;

namespace COM.T2
{
    /// <summary>
    /// Feeds the T2 message window: records each command and attaches its reply to it.
    /// </summary>
    public class T2Helper
    {
        /// <summary>
        /// The latest recorded command of each function number.
        /// </summary>
        private static readonly Dictionary<int, WinT2MessageModel> lastCmd = new Dictionary<int, WinT2MessageModel>();

        /// <summary>
        /// Records the command while the message window's view model exists; otherwise nothing.
        /// </summary>
        public static void AddCMDInfo(int funcid, string funcName, List<string> lsPara, List<object> lsParaData)
        {
            if (!WinT2MessageViewModel.CanAddModel())
            {
                return;
            }
            WinT2MessageModel model = new WinT2MessageModel()
            {
                FuncID = funcid,
                FuncName = funcName,
                LstPara = lsPara,
                LstValue = lsParaData,
                SendTime = DateTime.Now
            };
            lock (lastCmd)
            {
                lastCmd[funcid] = model;
            }
            WinT2MessageViewModel.GetInstance(null).AddModel(model);
        }

        /// <summary>
        /// Attaches the reply to the latest recorded command with that function number.
        /// </summary>
        public static void ChangeCMDDateTable(int funcid, DataTable dt)
        {
            WinT2MessageModel model;
            lock (lastCmd)
            {
                if (!lastCmd.TryGetValue(funcid, out model))
                {
                    return;
                }
            }
            model.DtResult = dt;
        }
    }
}
