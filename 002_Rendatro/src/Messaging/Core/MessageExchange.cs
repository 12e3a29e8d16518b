/*
 * Runs request/response exchanges of typed messages over a managed stream, one request at a time.
 * Callers queue an ExchangeCompletion, and a long-running background loop takes each in turn. The
 * loop encodes and writes the request, then blocks until the exchange's receiving result
 * completes. Incoming envelopes are decoded and handed to whichever receiver is waiting at that
 * moment. Two manual-reset events keep the sides apart: a send waits for any dispatch in progress,
 * and a dispatch waits until the sender has registered its receiver.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Collections.Concurrent;
using Rendatro.Streams;
using System.Collections.Generic;
using Rendatro.Threading;
using System.Threading.Tasks;

namespace Rendatro.Messaging.Core
{
	public class MessageExchange<TMessage> : MessageExchange where TMessage : Message, new()
	{
		public event MessageTransfer<TMessage> MessageReceived;
		public event MessageTransfer<TMessage> MessageSent;

		#region Members

		private string _MessageFamily = typeof(MessageExchange<TMessage>).FullName;
		/// <summary>
		/// Bounded to 10 pending exchanges, so TryAdd in CompletionQueuing fails at once when the
		/// queue is full.
		/// </summary>
		private BlockingCollection<ExchangeCompletion<TMessage>> _completionQueue = new BlockingCollection<ExchangeCompletion<TMessage>>(10);
		/// <summary>
		/// Reset by the sender while it writes, so incoming envelopes wait until the waiting
		/// receiver is registered.
		/// </summary>
		private ManualResetEventSlim _receivingEvent = new ManualResetEventSlim(true);
		/// <summary>
		/// Reset while a received envelope is being dispatched, so no new write starts in the
		/// meantime.
		/// </summary>
		private ManualResetEventSlim _sendingEvent = new ManualResetEventSlim(true);
		private TaskAction _completionQueueTask;
		/// <summary>
		/// Receiving side of the exchange whose request has just been written; null when no
		/// exchange awaits a reply.
		/// </summary>
		private MessageReceiving<TMessage> _waitingReceiver;

		#endregion
		#region Konstruktor, proprerties

		public MessageExchange(MessageEnvelopment envelopment, ManagedStream stream)
			: base(envelopment, stream, -1, 1000, 1000) { }

		#endregion
		#region Events

		protected virtual void OnMessageReceived(TMessage message)
		{
			// The local copy stops a subscriber removed between the null check and the call from
			// causing a NullReferenceException.
			var handler = MessageReceived;
			if (handler == null) return;

			handler(message);
		}

		protected virtual void OnMessageSent(TMessage message)
		{
			var handler = MessageSent;
			if (handler == null)
				return;

			handler(message);
		}

		#endregion
		#region Public

		public ExchangeCompletion<TMessage> ExchangeAsync(TMessage request)
		{
			return CompletionQueuing(request, base.WriteTimeout, base.ReadTimeout);
		}

		public ExchangeCompletion<TMessage> ExchangeAsync(TMessage request, Int32 sentTimeout, Int32 receiveTimeout)
		{
			return CompletionQueuing(request, sentTimeout, receiveTimeout);
		}

		private ExchangeCompletion<TMessage> CompletionQueuing(TMessage request, Int32 sentTimeout, Int32 receiveTimeout)
		{
			var completion = new ExchangeCompletion<TMessage>(request, receiveTimeout);

			// A stopped or non-writable exchange fails its sending result immediately instead of
			// being queued.
			if (!this.CanWrite || !this.IsAlive)
			{
				completion.SendingResults.TrySetException(new InvalidOperationException("Nie można wpisać do stream."));
				return completion;
			}

			var ok = completion.SendingResults.WaitMaxTimeout(sentTimeout);
			// With 10 exchanges already queued, an eleventh is not added, and its sending result
			// is marked timed out without blocking.
			if (!_completionQueue.TryAdd(completion))
				completion.SendingResults.TrySetTimedOut();
			return completion;
		}

		private void CompletionTask()
		{
			var spin = new SpinWait();
			ExchangeCompletion<TMessage> toComplete;
			var cancelSource = _completionQueueTask.CancelSource;
			while (!cancelSource.IsCancellationRequested)
			{
				// Takes without waiting and spins between checks, so the loop notices cancellation
				// promptly.
				if (_completionQueue.Count > 0 && _completionQueue.TryTake(out toComplete, 0))
					CompletionComplete(toComplete);
				spin.SpinOnce();
			}
			// After cancellation, every exchange still queued gets a canceled sending result.
			while (_completionQueue.TryTake(out toComplete, 0))
				toComplete.SendingResults.TrySetCanceled();
		}

		private void CompletionComplete(ExchangeCompletion<TMessage> toComplete)
		{
			// Exchanges completed or timed out while queued are skipped without touching the
			// stream.
			if (toComplete.IsCompleted)
				return;

			var sendingResults = toComplete.SendingResults;
			if (sendingResults.IsCompleted)
				return;

			_sendingEvent.Wait();
			_receivingEvent.Reset();

			byte[] data;
			var sent = false;
			try
			{
				data = this.Envelopment.InternalEncode(sendingResults.Message).Content;
				// Checked again after encoding, in case the sending result completed meanwhile.
				if (!sendingResults.IsCompleted)
				{
					this._stream.Write(data, 0, data.Length);

					sendingResults.TrySetResult(true);
					Debug.Print("{1} Send.....Core: {0}", sendingResults.Message, DateTime.Now.ToString("HH:mm:ss.fff"));
					sent = true;
				}
			}
			catch (Exception e)
			{
				sendingResults.TrySetException(e);
			}

			if (sent)
			{
				OnMessageSent(sendingResults.Message);

				var receivingResults = toComplete.ReceivingResults;
				if (!receivingResults.IsCompleted)
				{
					// The receiver is registered before the event is set, so
					// InternalEnvelopeReceived proceeds only once a reply has somewhere to go; the
					// loop then blocks here, leaving at most one request outstanding.
					_waitingReceiver = receivingResults;
					_receivingEvent.Set();
					receivingResults.Wait();
					_waitingReceiver = null;
				}
			}

			// Also reached after a failed write, so incoming envelopes are not left blocked on
			// this event.
			_receivingEvent.Set();
		}

		protected override void InternalEnvelopeReceived(Envelope envelope)
		{
			TMessage message = default(TMessage);
			Exception exception = null;
			try { message = this.Envelopment.InternalDecode<TMessage>(envelope); }
			catch (Exception ex) { exception = ex; OnInternalException(ex); }

			_receivingEvent.Wait();
			_sendingEvent.Reset();

			if (message != null)
				Debug.Print("{1} Received.Core: {0}", message.ToString(), DateTime.Now.ToString("HH:mm:ss.fff"));
			if (exception != null)
				Debug.Print("{1} Received.Exception: {0}", exception.ToString(), DateTime.Now.ToString("HH:mm:ss.fff"));

			// A reply with no waiting exchange is only logged, though a decoded message still
			// reaches MessageReceived below; a null decode with no exception cancels the waiter.
			var waitingReceiver = Interlocked.CompareExchange(ref _waitingReceiver, null, null);
			if (waitingReceiver == null)
				Debug.Print("{0} ### NIKT NIE CZEKA NA ODPOWIEDŹ", DateTime.Now.ToString("HH:mm:ss.fff"));
			else if (message != null)
				waitingReceiver.TrySetResult(message);
			else if (exception != null)
				waitingReceiver.TrySetException(exception);
			else waitingReceiver.TrySetCanceled();
			// Sending is released before MessageReceived handlers run, so they do not hold up the
			// next write.
			_sendingEvent.Set();

			if (message != null) OnMessageReceived(message);
		}

		/// <summary>
		/// By default any response counts as matching its request.
		/// </summary>
		protected virtual Boolean IsMessagePair(TMessage request, TMessage response) { return true; }
			
		#endregion
		#region Overrides

		public override void Start(Boolean openStream = false)
		{
			base.Start(openStream);
			// Both events are set again in case an earlier stop left one of them reset.
			_receivingEvent.Set();
			_sendingEvent.Set();
			// A new loop is created only if none exists or the previous one is no longer running.
			if (_completionQueueTask == null || _completionQueueTask.Task.Status != TaskStatus.Running)
				(_completionQueueTask = new TaskAction(CompletionTask, TaskCreationOptions.LongRunning)).WaitForStart();
		}

		public override void Stop(Boolean closeStream = false)
		{
			base.Stop(closeStream);
			// Exceptions are swallowed, for example the null task when Start was never called.
			try
			{
				var neverMindIt = _completionQueue.Take(_completionQueue.Count);
				_completionQueueTask.CancelSource.Cancel();
			}
			catch { }
			// Blocks until the loop has ended and canceled what was left in the queue.
			if (_completionQueueTask != null) _completionQueueTask.Task.Wait();
		}

		protected sealed override Message InternalEncode(Envelope envelope)
		{
			return this.Envelopment.InternalDecode<TMessage>(envelope);
		}

		#endregion
		#region Internal

		protected internal TMessage CreateMessage()
		{
			return new TMessage();
		}

		#endregion
		#region Propreties

		public sealed override Type MessageType
		{
			get { return typeof(TMessage); }
		}

		/// <summary>
		/// Defaults to the closed generic type's full name; subclasses may replace it.
		/// </summary>
		public override String MessageFamily { get { return _MessageFamily; } protected set { _MessageFamily = value; } }

		#endregion
	}
}
