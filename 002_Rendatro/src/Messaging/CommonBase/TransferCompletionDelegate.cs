using Rendatro.Streams;

namespace Rendatro.Messaging.CommonBase
{
    /// <summary>
    /// Delegat opisujący funkcję związaną z obserwowaniem zakończenia transferu pliku na komendzie lub odebrania danych na kanale danych.
    /// </summary>
    /// <param name="stream">Strumień, na którym nastąpiło owo zdarzenie.</param>
    /// <param name="result">Wynik transferu.</param>
    public delegate void TransferCompletionDelegate(ManagedStream stream, TransferCompletion result);
}
