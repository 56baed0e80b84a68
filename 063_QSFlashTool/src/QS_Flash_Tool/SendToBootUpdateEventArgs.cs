/*
 * Carries one send-to-boot report: a TimeLeft countdown value and optional Info text that, when
 * not null, replaces the countdown message.
 */
using System;

namespace QS_Flash_Tool
{
    public class SendToBootUpdateEventArgs : System.EventArgs
    {
        public int TimeLeft { get; set; }
        public string Info { get; set; }

        public SendToBootUpdateEventArgs(int timeLeft, string info = null)
        {
            this.TimeLeft = timeLeft;
            this.Info = info;
        }
    }
}
