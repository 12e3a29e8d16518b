using System;
using System.Collections.Generic;
using Rendatro.Collections;
using TimeSpan = System.TimeSpan;

namespace Rendatro.Messaging.Core;

#region class EnvelopeBuffer

/// <summary>
/// Accumulates appended bytes, cuts them into frames at each end marker and queues the accepted
/// frames as envelopes. Buffer state is guarded by _syncRoot.
/// </summary>
public class EnvelopeBuffer
{
    public event Action<Exception> SilentException;
    public delegate void SilenExceptionDelegate(Exception ex);


    private const int MINUS_ONE = -1;

    private MessageEnvelopment envelopment;

    private object _syncRoot = new Object();

    /// <summary>
    /// Rozmiar bufora ustawiony podczas tworzenia bufora
    /// </summary>
    private int _maxSizeOfBuffer;

    /// <summary>
    /// Początek ramki w danych binarnych, używany do wyszukiwania i określania
    /// rozpoczęcia nowej ramki
    /// </summary>
    private ByteSegment _beginOfFrame;

    /// <summary>
    /// Koniec ramki w danych binarnych, używany do wyszukiwania i określania
    /// rozpoczęcia nowej ramki
    /// </summary>
    private ByteSegment _endOfFrame;

    /// <summary>
    /// Ostanie sprawdzone miejsce w buforze
    /// </summary>
    private int _endCheckingIndex;

    /// <summary>
    /// Dane wieży dodawane przez metode Append
    /// </summary>
    private byte[] _buffer;

    /// <summary>
    /// Ilość wypełnionych danych w buffer, aktualna ilość danych w buforze
    /// </summary>
    private int _dataSize;

    /// <summary>
    /// Minimalny rozmiar ramki (Koniec + Początek + 1 bajt (message)
    /// </summary>
    private int _minFrameSize;

    private Rendatro.Collections.BlockingQueue<Rendatro.Messaging.Core.Envelope> _frames = new Rendatro.Collections.BlockingQueue<Envelope>();

    private Action _analizeAction;

    private Action _onMaxBufferSize;

    /// <param name="maxBufferSize">
    /// Ustawiany rozmiar bufora w bajtach, wartość 0 lub mniejsza niż -1 będzie
    /// zgłaszac wyjątek ArgumentOutOfRangeException(), wartość -1 ozacza
    /// konieczność ostawienia inicjalnego rozmiaru bufora plus 
    /// zwiększenie bufora potrzebnego do przechowywania danych.
    /// Reset bufora ustawi go na domyślną wartość.
    /// Wartość większa niż 0 oznacza, że próba dodania danych przekraczających
    /// ten rozmiar zgłosi wyjątek EnvelopeBufferException.
    /// </param>        


    public EnvelopeBuffer(MessageEnvelopment envelopment, int maxBufferSize = MINUS_ONE)
    {
        if (envelopment == null) throw new ArgumentNullException("envelopment");
        // -1 means no size limit and a positive value is a hard cap. 0 and anything below -1 are
        // rejected.
        if (maxBufferSize == 0 || maxBufferSize < MINUS_ONE) throw new ArgumentOutOfRangeException("maxSizeOfBuffer");
        this.envelopment = envelopment;
        _maxSizeOfBuffer = maxBufferSize; // ustawiam rozmiar bufora

        this.Setup(envelopment.Marks._begin, envelopment.Marks._end);
    }

    /// <summary>
    /// Ustawienie wewnętrznych zmiennych potrzebnych do wyszukiwania ramek
    /// </summary>
    protected virtual void Setup(byte[] begin, byte[] end)
    {
        var beginLen = begin.LengthEx();
        var endLen = end.LengthEx();

        // A frame needs both markers plus at least one message byte. Example: begin 1 byte and end
        // 2 bytes gives a minimum of 4.
        _minFrameSize = beginLen + endLen + 1;

        // Private copies, so the segments never share an array with the caller.
        var beginArray = new byte[beginLen];
        var endArray = new byte[endLen];

        if (beginLen > 0) Buffer.BlockCopy(begin, 0, beginArray, 0, beginLen);
        if (endLen > 0) Buffer.BlockCopy(end, 0, endArray, 0, endLen);

        _beginOfFrame = new ByteSegment(beginArray);
        _endOfFrame = new ByteSegment(endArray);

        _analizeAction = AnalizeBuffer_EndOnly;



        // w wypadku braku danych dla _beginOfFrame ramki są wyszukiwane
        // tylko po polach _endOfFrame
        if (beginLen > 0) _analizeAction = AnalizeBuffer_BeginAndEnd;

        // przypisuję do delegatu operacje ustawiania rozmiaru

        if (_maxSizeOfBuffer == MINUS_ONE) // pozwalam ma dowolne zwiekszanie bufora
        {
            _onMaxBufferSize = delegate { ; };// w tym wypadku domyślna metoda nie będzie wykonywała
            // żadnych operacji.
        }
        else _onMaxBufferSize = delegate { ; };

        ResetBufferToDefaultState();
    }

    /// <summary>
    /// Zmienia stan bufora na stan początkowy, indeksy
    /// </summary>
    protected virtual void ResetBufferToDefaultState()
    {
        // jeżeli rozmiar bufora ustawiony jest na nie ograniczony = -1
        // ustawiam rozmiar domyślny
        // w innym wypadku ustawiam rozmiar bufora na mniejszą wartość z pośród 
        // maksymalnego rozmiaru bufora i 8192
        int bufferSize = 8192;
        // The starting capacity is 8192, or the cap when it is smaller. Example: max 100 gives a
        // 100-byte buffer.
        if (_maxSizeOfBuffer > 0) bufferSize = Math.Min(_maxSizeOfBuffer, bufferSize);


        _buffer = new byte[bufferSize];
        _dataSize = 0;
        _endCheckingIndex = 0;
    }

    /// <summary>
    /// Dodawanie do bufora
    /// </summary>
    public virtual void Append(byte[] data)
    {
        if (data == null) throw new ArgumentNullException("data");
        // Empty input returns before the lock, so no analysis runs.
        if (data.Length < 1) return;

        lock (_syncRoot) { AppendInternal(data); }
    }

    protected virtual void OnSilentException(Exception ex)
    {
        if (this.SilentException != null)
            this.SilentException(ex);
    }

    private void AppendInternal(byte[] data)
    {
        int appendSize = data.Length;

        // aktualny rozmiar bufora
        int bufferSize = _buffer.Length;

        /// wyliczam rozmiar wolnego miejsca na końcu bufora
        int restSize = bufferSize - _dataSize;

        /// sprawdzam, czy jest potrzebny rozmiar bufora większy dla dodania nowych danych
        int supsectedDataSize = _dataSize + appendSize;

        // wywołanie delegatu sprawdzającego stan bufora
        _onMaxBufferSize();

        // jeżeli maksymalny rozmiar ustawiony jest na inną niż domyślna i jeżeli aktualny stan
        // bufora przekracza ten rozmiar, rzucam wyjątek
        if (this._maxSizeOfBuffer > -1 && supsectedDataSize > this._maxSizeOfBuffer)
            throw new EnvelopeBufferException(
                EnvelopeBufferErrors.PrzekroczonoMaxRozmiarBufora,
                "Przekroczono maksymalny rozmiar bufora: " + this._maxSizeOfBuffer);

        if (supsectedDataSize > bufferSize)
        {
            // The grown buffer is sized exactly to the data with no spare room, so the next append
            // grows it again.
            ExpandBuffer(data);
        }
        else
        {
            // nowe dane mogą się zmieścić w wolnej przestrzeni dla bufora
            Buffer.BlockCopy(data, 0, _buffer, _dataSize, appendSize);
            _dataSize += appendSize;
        }

        // Analysis runs after every append, so complete frames are queued immediately.
        _analizeAction();
    }


    /// <summary>
    /// Jeżeli przepełni się bufor, i jest dozwolone przepełnianie, to
    /// następuje zwiększenie rozmiaru bufora i przepisanie do niego danych
    /// </summary>
    /// <param name="append"></param>
    private void ExpandBuffer(byte[] append)
    {
        var newBuff = new byte[this._dataSize + append.Length];
        if (_dataSize > 0) Buffer.BlockCopy(_buffer, 0, newBuff, 0, _dataSize);
        Buffer.BlockCopy(append, 0, newBuff, _dataSize, append.Length);

        // newBuff already holds every byte, so dropping the old buffer here loses nothing.
        FreeBuffer();

        _buffer = newBuff;
        // After growth the array is exactly full.
        _dataSize = _buffer.Length;
    }

    /// <summary>
    /// Takes the first count bytes as a frame and moves the remainder to index 0. count must not
    /// exceed _dataSize.
    /// </summary>
    private byte[] CopyAndMoveToBegin(int count)
    {
        var frame = new byte[count];

        // kopiuje tyle samo bajtów ile wynosi różnica punktu końcowego pomniejszona o
        // ilość bajtów znajdujących się w _endMark
        Buffer.BlockCopy(_buffer, 0, frame, 0, count);
        _dataSize -= count;

        // jeżeli dalej są dane w buforze, przemieszczam je na
        // początek listy danych
        if (_dataSize > 0) Buffer.BlockCopy(_buffer, count, _buffer, 0, _dataSize);

        return frame;
    }

    public void ContinueSearchFrames()
    {
        lock (_syncRoot) { _analizeAction(); }
    }

    /// <summary>
    /// Returns the first match position at or after offset, or -1 when fewer than segment.Count
    /// bytes remain. It reads segment.Array from index 0, which fits only segments with offset 0,
    /// like the marks.
    /// </summary>
    private int SearchFirst(ByteSegment segment, int offset)
    {
        if (_dataSize - offset < segment.Count) return MINUS_ONE;
        else
        {

            byte first = segment.Array[0];

            // granica pętli: ostatnia pozycja, od której segment mieści się w danych, plus 1
            int maxSearchingPos = _dataSize - segment.Count + 1;
            for (int cur = offset; cur < maxSearchingPos; cur++)
            {
                if (_buffer[cur] != first) { }
                else
                {
                    if (segment.Count == 1) return cur;
                    else
                    {
                        // sprawdzenie pozostałych bajtów endOfFrame 
                        // jeżeli któryś będzie się różnił przerywam sprawdzanie i
                        // przechodzę do następnego bajtu
                        bool matches = true;
                        for (int i = 1; i < segment.Count; i++)
                        {
                            if (_buffer[cur + i] != segment.Array[i]) { matches = false; break; }
                        }
                        if (matches) return cur;
                    }
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns null when too few bytes remain after offset. Otherwise it returns the match
    /// positions, which may be an empty array.
    /// </summary>
    private int[] SearchAll(ByteSegment segment, int offset)
    {
        var ret = new List<int>();
        if (_dataSize - offset < segment.Count) return null;
        else
        {

            byte first = segment.Array[0];

            // granica pętli: ostatnia pozycja, od której segment mieści się w danych, plus 1
            int maxSearchingPos = _dataSize - segment.Count + 1;
            for (int cur = offset; cur < maxSearchingPos; cur++)
            {
                if (_buffer[cur] != first) { }
                else if (segment.Count == 1)
                {
                    ret.Add(cur);
                }
                else
                {
                    // sprawdzenie pozostałych bajtów endOfFrame 
                    // jeżeli któryś będzie się różnił przerywam sprawdzanie i
                    // przechodzę do następnego bajtu
                    bool matches = true;
                    for (int i = 1; i < segment.Count; i++)
                    {
                        if (_buffer[cur + i] != segment.Array[i]) { matches = false; break; }
                    }

                    if (matches) { ret.Add(cur); cur += segment.Count - 1; }
                }
            }
        }

        return ret.ToArray();
    }

    /// <summary>
    /// Same contract as the instance overload, but it scans a separate array from index 0 and
    /// also reports overlapping matches.
    /// </summary>
    internal static int[] SearchAll(byte[] array, ByteSegment toSearch)
    {
        var count = array.Length;
        var ret = new List<int>();
        if (count < toSearch.Count) return null;
        else
        {
            byte first = toSearch.Array[0];

            // granica pętli: ostatnia pozycja, od której segment mieści się w danych, plus 1
            int maxSearchingPos = count - toSearch.Count + 1;
            for (int cur = 0; cur < maxSearchingPos; cur++)
            {
                if (array[cur] != first) { }
                else if (toSearch.Count == 1)
                {
                    ret.Add(cur);
                }
                else
                {
                    // sprawdzenie pozostałych bajtów endOfFrame 
                    // jeżeli któryś będzie się różnił przerywam sprawdzanie i
                    // przechodzę do następnego bajtu
                    bool matches = true;
                    for (int i = 1; i < toSearch.Count; i++)
                    {
                        if (array[cur + i] != toSearch.Array[i]) { matches = false; break; }
                    }

                    if (matches) ret.Add(cur);
                }
            }
        }

        return ret.ToArray();
    }


    /// <summary>
    /// Cuts every complete frame from the front of the buffer. A frame runs from the current start
    /// up to and including an end marker. Returns null when nothing is cut.
    /// </summary>
    private List<byte[]> GetFrameProcess()
    {
        /// na wypadek sytuacji, gdy żaden znak zakończenia ramki w buforze
        /// nie ma zapisanych danych a chcemy sprawdzić
        /// czy aktualny bufor posiada początek i koniec ramki
        if (_dataSize < _endOfFrame.Count) return null;

        List<byte[]> frames = new List<byte[]>();

        // Scanning starts at _endCheckingIndex, so bytes already checked on earlier appends are
        // not rescanned.
        var points = this.SearchAll(_endOfFrame, _endCheckingIndex);
        var pLen = points.LengthEx();

        // The next scan starts Count bytes before the data end, so a marker split across two
        // appends is still found. Example: 10 bytes with a 2-byte end marker resumes at 8.
        _endCheckingIndex = _dataSize - this._endOfFrame.Count;
        if (pLen == 0) return null;

        int copied = 0;

        int moveSize;
        byte[] frame;
        for (int i = 0; i < pLen; i++)
        {
            // Example: end marker 2 bytes found at 3 and 9 gives frames of 5 bytes (0..4) and 6
            // bytes (5..10).
            moveSize = points[i] + _endOfFrame.Count - copied;

            frame = new byte[moveSize];
            Buffer.BlockCopy(_buffer, copied, frame, 0, moveSize);
            copied += moveSize;
            _dataSize -= moveSize;

            frames.Add(frame);
        }

        _endCheckingIndex = 0;
        // Leftover bytes of an incomplete frame move to index 0, so the next frame starts there.
        if (_dataSize > 0) Buffer.BlockCopy(_buffer, copied, _buffer, 0, _dataSize);
        if (_dataSize >= _endOfFrame.Count) _endCheckingIndex = _dataSize - this._endOfFrame.Count;

        return frames;
    }

    private void AnalizeBuffer_EndOnly()
    {
        var frames = GetFrameProcess();
        if (frames.LengthEx() == 0) return;

        foreach (var frame in frames)
        {
            // Short frames are reported through SilentException rather than thrown, so later
            // frames in the same batch are still queued. Example: with no begin marker and a
            // 2-byte end, a frame holding only the end marker is dropped.
            if (frame.Length < _minFrameSize)
            {
                this.OnSilentException(new EnvelopeBufferException(EnvelopeBufferErrors.FrameMessageEmpty, "Zero bajtów dla Message."));
            }
            else
            {
                var f = envelopment.InternalCreateEnvelope(frame);
                _frames.Enqueue(f);
            }
        }
    }

    private void AnalizeBuffer_BeginAndEnd()
    {
        var frames = GetFrameProcess();
        if (frames.LengthEx() == 0) return;

        foreach (var frame in frames)
        {
            if (frame.Length < _minFrameSize)
            {
                this.OnSilentException(new EnvelopeBufferException(EnvelopeBufferErrors.FrameMessageEmpty, "Zero bajtów dla Message."));
            }
            else
            {
                var process = SearchAll(frame, _beginOfFrame);
                // The begin marker must sit at index 0. A frame with leading bytes before it is
                // dropped whole, not trimmed.
                if (process == null || process.Length == 0 || process[0] > 0)
                {
                    this.OnSilentException(new EnvelopeBufferException(EnvelopeBufferErrors.RamkaJestUszkodzona, "Nie można określić początku ramki"));
                }
                else
                {
                    var f = envelopment.InternalCreateEnvelope(frame);
                    _frames.Enqueue(f);
                }
            }
        }
    }

    /// <summary>
    /// These waits do not take _syncRoot, so Append on another thread can keep filling the queue.
    /// </summary>
    public Envelope WaitForMessage() { return _frames.Dequeue(); }
    public Envelope WaitForMessage(int millisecondsTimeout) { return _frames.WaitDequeue(millisecondsTimeout); }
    public Envelope WaitForMessage(TimeSpan timeout) { return _frames.WaitDequeue(timeout); }

    private bool StartsWith(byte[] src, byte[] checkArray)
    {
        for (int i = 0; i < checkArray.Length; i++)
        {
            if (src[i] != checkArray[i]) return false;
        }
        return true;
    }

    /// <summary>
    /// Returns a copy of the bytes not yet cut into frames, meaning the pending partial frame.
    /// </summary>
    public byte[] GetData()
    {
        lock (_syncRoot)
        {
            if (_dataSize < 1) return new byte[0];

            byte[] retData = new byte[_dataSize];

            Buffer.BlockCopy(_buffer, 0, retData, 0, _dataSize);

            return retData;
        }
    }

    /// <summary>
    /// Always false when no begin marker is configured.
    /// </summary>
    public bool ExistsBeginOfFrame()
    {
        lock (_syncRoot)
        {
            if (_beginOfFrame.Count == 0) return false;

            return this.SearchFirst(_beginOfFrame, 0) > -1;
        }
    }

    public bool ExistsEndOfFrame()
    {
        lock (_syncRoot)
        {

            if (_endOfFrame.Count == 0) return false;
            return this.SearchFirst(_endOfFrame, 0) > -1;
        }
    }

    public int BufferLength
    {
        get
        {
            lock (_syncRoot) { return _buffer.Length; }
        }
    }

    public int DataLength
    {
        get { lock (_syncRoot) { return _dataSize; } }
    }

    public object SyncRoot { get { return _syncRoot; } }

    private void FreeBuffer()
    {
        _buffer = null;
        GC.Collect();
    }

    public int Count
    {
        get
        {
            lock (_syncRoot) { return _frames.Count; }
        }
    }

    /// <summary>
    /// Shrinks capacity to the data held. With no data the next append must grow the buffer again.
    /// </summary>
    public void TrimBuffer()
    {
        lock (_syncRoot)
        {
            var newBuffer = new byte[_dataSize];
            Buffer.BlockCopy(_buffer, 0, newBuffer, 0, _dataSize);
            FreeBuffer();
            _buffer = newBuffer;
        }
    }

    /// <summary>
    /// Drops both pending bytes and queued envelopes, and restores the default capacity.
    /// </summary>
    public void Reset()
    {
        lock (_syncRoot)
        {
            FreeBuffer();
            ResetBufferToDefaultState();
            _frames.Clear();
        }
    }
}

#endregion

#region BufforException

public class EnvelopeBufferException : Exception
{
    public EnvelopeBufferException(EnvelopeBufferErrors error, string message = null, Exception innerException = null)
        : base(message, innerException)
    {
        this.Error = error;
    }

    public readonly EnvelopeBufferErrors Error;
}

#endregion
