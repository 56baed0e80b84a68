/*
 * Closed set of serial line speeds, each pairing a sequential ID with its rate in bits per second
 * as Code, with lookups by either number over the TypeSafeEnum value list.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    public class BaudRate : TypeSafeEnum
    {
        public int ID { get; private set; }
        public int Code { get; private set; }

        public static BaudRate Baud_Unknown = new BaudRate(0, 0);
        public static BaudRate Baud_1200bps = new BaudRate(1, 1200);
        public static BaudRate Baud_2400bps = new BaudRate(2, 2400);
        public static BaudRate Baud_4800bps = new BaudRate(3, 4800);
        public static BaudRate Baud_9600bps = new BaudRate(4, 9600);
        public static BaudRate Baud_19200bps = new BaudRate(5, 19200);
        public static BaudRate Baud_38400bps = new BaudRate(6, 38400);
        public static BaudRate Baud_57600bps = new BaudRate(7, 57600);
        public static BaudRate Baud_115200bps = new BaudRate(8, 115200);

        /// <summary>
        /// Private, so the static fields are the only instances; IDs run 0 to 8 and codes are
        /// distinct, so the SingleOrDefault lookups below never meet a duplicate.
        /// </summary>
        private BaudRate(int id, int code) 
        {
            ID = id;
            Code = code;
        }

        public static BaudRate[] Values
        {
            get
            {
                return GetValues<BaudRate>().ToArray();
            }
        }

        /// <summary>
        /// Returns null for an unlisted rate such as 300, while 0 matches Baud_Unknown and returns
        /// it instead of null.
        /// </summary>
        public static BaudRate FromCode(int code)
        {
            return Values.SingleOrDefault(p => p.Code.Equals(code));
        }

        public static BaudRate FromID(int id)
        {
            return Values.SingleOrDefault(p => p.ID.Equals(id));
        }
    }
}
