// Stand-in for the PC/SC library pcsc-sharp (namespaces PCSC, PCSC.Exceptions, PCSC.Utils) with only the members
// Fiskalschnittstelle calls. In place of winscard / pcsclite and real hardware it offers one reader that holds the
// stand-in signature card of Card.cs.
using System;
using PCSC.Exceptions;

namespace PCSC
{
    public enum SCardScope { User, Terminal, System }

    public enum SCardShareMode { Exclusive, Shared, Direct }

    [Flags]
    public enum SCardProtocol { Unset = 0, T0 = 1, T1 = 2 }

    public enum SCardError { Success = 0, InvalidHandle, InvalidValue, UnknownReader, ProtocolMismatch, InsufficientBuffer }

    public enum SCRState { Empty, Present }

    public enum SCardReaderDisposition { Leave }

    public class SCardReaderState
    {
        public SCRState CurrentState { get; internal set; }
    }

    public class SCardContext
    {
        // The one reader, under a name the program accepts, and the card inserted in it (made on first use).
        internal const string ReaderName = "CHERRY PC/SC stand-in reader 00 00";
        internal static readonly Lazy<Card> InsertedCard = new Lazy<Card>(() => new Card());
        private bool established;

        public void Establish(SCardScope scope)
        {
            established = true;
        }

        public void Release()
        {
            Check();
            established = false;
        }

        public string[] GetReaders()
        {
            Check();
            return new[] { ReaderName };
        }

        public SCardReaderState GetReaderStatus(string readerName)
        {
            Check();
            if (readerName != ReaderName)
                throw new PCSCException(SCardError.UnknownReader, "Unknown reader " + readerName);
            return new SCardReaderState { CurrentState = SCRState.Present };
        }

        internal void Check()
        {
            if (!established)
                throw new PCSCException(SCardError.InvalidHandle, "Context not established");
        }
    }

    public class SCardReader
    {
        private readonly SCardContext context;
        private Card card;

        public SCardReader(SCardContext context)
        {
            this.context = context;
        }

        public bool IsConnected => card != null;

        public SCardProtocol ActiveProtocol { get; private set; }

        public SCardError Connect(string readerName, SCardShareMode mode, SCardProtocol preferredProtocols)
        {
            context.Check();
            if (readerName != SCardContext.ReaderName)
                return SCardError.UnknownReader;
            // The card speaks T=1 only.
            if ((preferredProtocols & SCardProtocol.T1) == 0)
                return SCardError.ProtocolMismatch;
            card = SCardContext.InsertedCard.Value;
            ActiveProtocol = SCardProtocol.T1;
            return SCardError.Success;
        }

        /// <summary>Leaves the card as it is and drops the connection.</summary>
        public SCardError Disconnect(SCardReaderDisposition disposition)
        {
            if (card == null)
                return SCardError.InvalidHandle;
            card = null;
            return SCardError.Success;
        }

        /// <summary>Sends one APDU to the card; the receive buffer is shrunk to the response's length.</summary>
        public SCardError Transmit(IntPtr sendPci, byte[] sendBuffer, ref byte[] receiveBuffer)
        {
            if (card == null)
                return SCardError.InvalidHandle;
            if (sendPci != SCardPCI.GetPci(ActiveProtocol))
                return SCardError.InvalidValue;
            var response = card.Transmit(sendBuffer);
            if (response.Length > receiveBuffer.Length)
                return SCardError.InsufficientBuffer;
            Array.Resize(ref receiveBuffer, response.Length);
            Array.Copy(response, receiveBuffer, response.Length);
            return SCardError.Success;
        }
    }

    public static class SCardPCI
    {
        // Stands in for the address of the protocol's control structure.
        public static IntPtr GetPci(SCardProtocol protocol) => new IntPtr((int)protocol);
    }
}

namespace PCSC.Exceptions
{
    public class PCSCException : Exception
    {
        public SCardError SCardError { get; }

        public PCSCException(SCardError error, string message) : base(message)
        {
            SCardError = error;
        }
    }
}

namespace PCSC.Utils
{
    public static class SCardHelper
    {
        public static string StringifyError(SCardError error) => "PC/SC error: " + error;
    }
}
