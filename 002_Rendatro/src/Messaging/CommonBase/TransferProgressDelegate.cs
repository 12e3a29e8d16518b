using Rendatro.Streams;

namespace Rendatro.Messaging.CommonBase
{
    /// <summary>
    /// Delegat opisujący funkcję związaną z obserwowaniem postępu transferu pliku na komendzie lub odebrania danych na kanale danych.
    /// </summary>
    /// <param name="stream">Strumień, na którym nastąpiło owo zdarzenie.</param>
    /// <param name="progress">Encja opisująca postęp w transferze.</param>
    public delegate void TransferProgressDelegate(ManagedStream stream, ProgressInfo progress);
}
