/*
 * Tests LoginBiz and WinT2MessageViewModel over a BackEnd that records what it is sent.
 * SynGetLoginCheckCode sends the token with pcClient appended and returns either the check_code of
 * the reply or a T2Exception's text. GetLoginCheckCode sends the token as given and hands the
 * reply table to the callback. Each test first resets the static link or view model it relies on.
 */
using System.Data;
using System.Threading;
using COM.Model.TradeModel;
using COM.T2;
using HSUCF.Communication;
using HSUCF.WPF.Core;
using Xunit;

namespace Tests
{
    public class COMT2Tests
    {
        [Fact]
        public void SynGetLoginCheckCode_returns_the_check_code_of_the_reply()
        {
            BackEnd backEnd = BackEnd.Start(BackEnd.Table("check_code", "8842"));

            Assert.Equal("8842", LoginBiz.SynGetLoginCheckCode("tk"));
            Assert.Equal(314322, backEnd.FuncId);
            Assert.Equal(new object[] { "token", "tkpcClient" }, backEnd.Sent());
        }

        [Fact]
        public void SynGetLoginCheckCode_gives_the_error_info_of_a_T2Exception()
        {
            BackEnd.Start(null).Error = new T2Exception("token expired");

            Assert.Equal("token expired", LoginBiz.SynGetLoginCheckCode("tk"));
        }

        [Fact]
        public void GetLoginCheckCode_hands_the_rows_to_the_callback()
        {
            DataTable reply = BackEnd.Table("check_code", "8842");
            BackEnd backEnd = BackEnd.Start(reply);
            DataTable received = null;
            ManualResetEvent done = new ManualResetEvent(false);

            Assert.True(LoginBiz.GetLoginCheckCode("tk", (msg, dt) => { received = dt; done.Set(); }));

            Assert.True(done.WaitOne(5000));
            // Assert.Same checks that the callback gets the back end's own table, not a copy.
            Assert.Same(reply, received);
            Assert.Equal(new object[] { "token", "tk" }, backEnd.Sent());
        }

        /// <summary>
        /// Clearing the back end makes Connected false, which is enough to make the call return
        /// false.
        /// </summary>
        [Fact]
        public void GetLoginCheckCode_is_false_on_a_closed_link()
        {
            UcfContext.T2.BackEnd = null;

            Assert.False(LoginBiz.GetLoginCheckCode("tk", (msg, dt) => { }));
        }

        [Fact]
        public void WinT2MessageViewModel_is_shared_until_destroyed_and_drops_models_without_a_dispatcher()
        {
            WinT2MessageViewModel.DestroyInstance();
            Assert.False(WinT2MessageViewModel.CanAddModel());

            WinT2MessageViewModel vm = WinT2MessageViewModel.GetInstance(null);
            Assert.Same(vm, WinT2MessageViewModel.GetInstance(null));
            vm.AddModel(new WinT2MessageModel());
            Assert.Empty(vm.LstT2Msg);

            WinT2MessageViewModel.DestroyInstance();
            Assert.NotSame(vm, WinT2MessageViewModel.GetInstance(null));
            // Destroying again leaves no instance for later tests, so T2Helper.AddCMDInfo records
            // nothing for them.
            WinT2MessageViewModel.DestroyInstance();
        }
    }
}
