/*
 * Builds R3Message requests for the ITW panel. Each request carries the factory's address and
 * command 5, and its data list holds one string per argument, with the first argument giving the
 * sub-command. BuildRequest does all of the value conversion, and the public helpers only choose
 * the argument list. PlatformRequest is a small wrapper that sends its platform display requests
 * through the factory that created it. The private enums and object methods pass their arguments
 * to TestFields rather than to BuildRequest.
 */
using System;
using System.Drawing;

namespace Rendatro.Messaging2.ITW
{
    /// <summary>
    /// The only state is the target address. Every builder method reads it and returns a new
    /// message, so calls do not affect each other.
    /// </summary>
    public class ITWMessageFactory
    {
        private byte m_address;
        /// <summary>
        /// Tworzy Fabrykę wiadomości o adresie 1.
        /// </summary>
        public ITWMessageFactory() : this(0x01)
        {
        }

        /// <summary>
        /// Any byte is accepted as the address, and the parameterless constructor passes 0x01.
        /// </summary>
        public ITWMessageFactory(byte address)
        {
            m_address = address;
        }

        /// <summary>
        /// Adres do którego mają być wysłane wiadomości.
        /// </summary>
        public byte Address
        {
            get { return m_address; }
        }

        /// <summary>
        /// Komenda systemu ITW.
        /// </summary>
        public byte InteractCommand
        {
            // This value is the same for every factory, and BuildRequest turns it into the command
            // string "5" with ToString.
            get { return 0x05; }
        }

        /// <summary>
        /// Fabryka komend panelu ITW.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public R3Message BuildRequest(params object[] args)
        {
            // Only an explicit null array reaches this check. A call to BuildRequest() with no
            // arguments gets an empty array and returns a message with an empty data list.
            if ( args == null ) 
                throw new InvalidOperationException("Nie ma opcji komendy bez parametrów.");
            
            R3Message message = new R3Message(this.Address,
                this.InteractCommand.ToString());

            foreach (object value in args)
            {
                // A null entry becomes an empty string, so later fields keep their positions. This
                // includes a boxed empty nullable such as Color? or bool?.
                if (value == null)
                {
                    message.Data.Add(String.Empty);
                }
                else
                    if (value.GetType().IsEnum == true)
                    {
                        // Enums are tested before the other cases and are sent as their numeric
                        // value, not their name, so SubCmdID.ObjSet becomes "2".
                        message.Data.Add(
                            Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()))
                            .ToString());
                    }
                    else
                    {
                        // A Color loses its alpha byte and is sent as a decimal RGB number. For
                        // example, alpha 255 with RGB 0x12, 0x34, 0x56 gives ToArgb 0xFF123456,
                        // which is masked to 0x123456 and sent as "1193046". Booleans become "1"
                        // or "0", and any other value uses ToString, so decimal numbers follow the
                        // current culture.
                        if (value is Color) message.Data.Add((((Color)value).ToArgb() & 0x00FFFFFF).ToString());
                        else if (value is Boolean) message.Data.Add(((Boolean)value) == true ? "1" : "0");
                        else message.Data.Add(value.ToString());
                    }
            }
            return message;
        }

        /// <summary>
        /// Włącza lub wyłącza ITW.
        /// </summary>
        /// <param name="activate"></param>
        /// <returns></returns>
        public R3Message SetITWActivity(bool activate)
        {
            // Builds the same request as ActivateITW when the flag is true and the same as
            // DeactivateITW when it is false.
            return this.BuildRequest((int)SubCmdID.Main, activate ? 1 : 0);
        }

        public R3Message ActivateITW()
        {
            return this.BuildRequest((int)SubCmdID.Main, 1);
        }

        public R3Message DeactivateITW()
        {
            return this.BuildRequest((int)SubCmdID.Main, 0);
        }

        public R3Message Beep(int durationMilliseconds = 500)
        {
            // The duration is passed unchanged as the second data field, and with no argument it
            // is 500.
            return this.BuildRequest(2, durationMilliseconds);
        }

        public R3Message GetInputs()
        {
            return this.BuildRequest(5, 0, 0);
        }

        public R3Message SetOutputs(int mask, int value)
        {
            // Mask and value are sent as decimal strings after the leading 5 and 1, in that order.
            return this.BuildRequest(5, 1, mask, value);
        }

        public R3Message GetMasaPlatformy(int platforma)
        {
            // Builds the same request as Platform.GetDisplay(platforma).
            return this.BuildRequest(7, 0, platforma);
        }

        public PlatformRequest Platform
        {
            get
            {
                // Each access returns a new struct that stores only this factory, so its requests
                // use this factory's address.
                return new PlatformRequest(this);
            }
        }

        /// <summary>
        /// Struktura komend dla wyświetlacza platformy.
        /// </summary>
        public struct PlatformRequest
        {
            /// <summary>
            /// A default PlatformRequest has no factory, so calling any of its methods throws
            /// NullReferenceException.
            /// </summary>
            private ITWMessageFactory factory;
            public PlatformRequest(ITWMessageFactory factory)
            {
                this.factory = factory;
            }

            public R3Message GetDisplay(int platformID)
            {
                return this.factory.BuildRequest(7, 0, platformID);
            }

            public R3Message GetDisplay()
            {
                // When no ID is given, platform 0 is used.
                return GetDisplay(0);
            }

            public R3Message SetActive(int platformID)
            {
                // 39 - ustawia kontekst wyświetlania platformy.
                return this.factory.BuildRequest(2, platformID, 39);
            }
        }

        /// <summary>
        /// Enumerator sub komend ITW.
        /// </summary>
        private enum SubCmdID
        {
            /// <summary>
            /// Only the numeric values of these members reach the message data, because
            /// BuildRequest converts enums to their underlying number.
            /// </summary>
            Main = 0,
            ObjCreate = 1,
            ObjSet = 2
        }

        /// <summary>
        /// Enumerator Obiektów ITW.
        /// </summary>
        private enum ObjectType
        {
            Window = 0,
            Button = 1,
            Label = 2,
            ProgressBar = 3
        }

        /// <summary>
        /// Enumerator po właściwościach 
        /// </summary>
        private enum PropType
        {
            SetSize = 0,
            SetText = 1,
            SetColor = 2,
            SetAccess = 3,
            SetProgress = 4
        }

        private void TestFields(params object[] args)
        { 
        }

        private void CreateObject(
            ObjectType typ,
            int containerID)
        {
            TestFields(SubCmdID.ObjCreate, typ, containerID);
        }

        private void SetSize(
            int containerID,
            int objectID,
            int? x,
            int? y,
            int? width,
            int? height)
        {
            TestFields(SubCmdID.ObjSet, containerID, objectID, PropType.SetSize, x, y, width, height);
        }

        private void SetText(
            int containerID,
            int objectID,
            string text)
        {
            TestFields(SubCmdID.ObjSet, containerID, objectID, PropType.SetText, text);
        }

        private void SetColor(
            int containerID,
            int objectID,
            Color? back,
            Color? font,
            Color? border)
        {
            TestFields(SubCmdID.ObjSet, containerID, objectID, PropType.SetColor, back, font, border);
        }

        private void SetAccess(
            int containerID,
            int objectID,
            bool? enabled,
            bool? visible)
        {
            TestFields(SubCmdID.ObjSet, containerID, objectID, PropType.SetAccess, enabled, visible);
        }

        private void SetProgress(
            int containerID,
            int objectID,
            int? min,
            int? max,
            int value)
        {
            TestFields(SubCmdID.ObjSet, containerID, objectID, PropType.SetProgress, min, max, value);
        }

        public void WindowCount()
        { 
        }
    }
}
