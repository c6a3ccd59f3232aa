// Stand-in for HSUCF.Communication, the T2 link of the outside HSUCF framework that no registry
// serves. Only the members that the two parts call, written from their callers. The exchange back
// end behind the link is a server that can't be had: the caller sets it as a T2BackEnd delegate.
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using HSUCF.WPF.Core;

namespace HSUCF.Communication
{
    /// <summary>
    /// Receives the reply of an asynchronous call; the table is null when the back end failed.
    /// </summary>
    public delegate void OnReceivedDataTableDelegate(IT2ESBMessage t2esb, DataTable dt);

    /// <summary>
    /// The exchange back end: gets the function id and the request as names paired with values,
    /// returns the reply table or throws T2Exception.
    /// </summary>
    public delegate DataTable T2BackEnd(int funcid, IList<KeyValuePair<string, object>> request);

    public interface IT2ESBMessage
    {
        int FunctionID { get; }
        int SystemNo { get; set; }
    }

    public class T2Exception : Exception
    {
        public T2Exception(string errorInfo) : base(errorInfo)
        {
            ErrorInfo = errorInfo;
        }

        public string ErrorInfo { get; private set; }
    }

    /// <summary>
    /// The T2 link: connected while a back end is set.
    /// </summary>
    public class T2Connection
    {
        private class T2ESBMessage : IT2ESBMessage
        {
            public int FunctionID { get; set; }
            public int SystemNo { get; set; }
        }

        public T2BackEnd BackEnd { get; set; }

        public bool Connected
        {
            get { return BackEnd != null; }
        }

        public IT2ESBMessage GetT2Esbmsg(int funcid)
        {
            return new T2ESBMessage() { FunctionID = funcid };
        }

        public void ReleaseT2Esbmsg(IT2ESBMessage t2esb)
        {
            // Messages are plain objects here: nothing is pooled, so nothing is given back.
        }

        /// <summary>
        /// Queues the request and returns; the reply reaches the callback on another thread.
        /// </summary>
        public void AsyncGetDataTable(IT2ESBMessage t2esb, OnReceivedDataTableDelegate callback, IList<string> lsPara, IList<object> lsParaData, IList<string> lsType = null)
        {
            T2BackEnd backEnd = GetBackEnd();
            IList<KeyValuePair<string, object>> request = Pair(lsPara, lsParaData, lsType);
            ThreadPool.QueueUserWorkItem(state =>
            {
                DataTable dt = null;
                try
                {
                    dt = backEnd(t2esb.FunctionID, request);
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                }
                try
                {
                    callback(t2esb, dt);
                }
                catch (Exception e)
                {
                    UcfContext.LogError(e.ToString());
                }
            });
        }

        /// <summary>
        /// Sends the request and waits up to timeout milliseconds for the reply.
        /// </summary>
        public DataTable GetDataTable(IT2ESBMessage t2esb, IList<string> lsPara, IList<object> lsParaData, IList<string> lsType = null, int timeout = 30000)
        {
            T2BackEnd backEnd = GetBackEnd();
            IList<KeyValuePair<string, object>> request = Pair(lsPara, lsParaData, lsType);
            Task<DataTable> reply = Task.Run(() => backEnd(t2esb.FunctionID, request));
            try
            {
                if (reply.Wait(timeout))
                {
                    return reply.Result;
                }
            }
            catch (AggregateException e)
            {
                throw e.InnerException;
            }
            throw new T2Exception(string.Format("FuncID[{0}] no reply within {1} ms", t2esb.FunctionID, timeout));
        }

        private T2BackEnd GetBackEnd()
        {
            T2BackEnd backEnd = BackEnd;
            if (backEnd == null)
            {
                throw new T2Exception("T2 link is not connected");
            }
            return backEnd;
        }

        /// <summary>
        /// Pairs names with values by position; lsType, when given, holds one field type a value.
        /// </summary>
        private static IList<KeyValuePair<string, object>> Pair(IList<string> lsPara, IList<object> lsParaData, IList<string> lsType)
        {
            if (lsPara == null || lsParaData == null || lsPara.Count != lsParaData.Count || (lsType != null && lsType.Count != lsPara.Count))
            {
                throw new T2Exception("Para Length not equal value length");
            }
            List<KeyValuePair<string, object>> request = new List<KeyValuePair<string, object>>();
            for (int i = 0; i < lsPara.Count; i++)
            {
                request.Add(new KeyValuePair<string, object>(lsPara[i], lsParaData[i]));
            }
            return request;
        }
    }
}
