/*
 * Queues connection-event messages with their licenses in the persisted application settings and
 * sends them one at a time through ApiController. Each event goes through AddMessageToQueue, which
 * stores the message and tries an immediate send; a lost-connection event first queues a
 * diagnostic message with the results of two reachability checks. A one-second DispatcherTimer
 * counts ticks and retries sending at a scheduled tick, which the send callbacks set: a short
 * delay after success, a growing delay after failure.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.Net;
using System.Collections.Specialized;

namespace TalveRa
{
	class ConnectionEventController
	{
		[DllImport("wininet.dll")]
		private extern static bool InternetGetConnectedState(out int Description, int ReservedValue);

		private string HomeURL;

		private bool SendingInProgress;
		/// <summary>
		/// Number of consecutive failed sends, capped at 10, used as the retry delay in minutes.
		/// </summary>
		private int SendingInterval;

		private bool WebappCheckSuccess;
		private bool ExternalCheckSuccess;

		private DispatcherTimer SendingTimer;
		private int TimerCounter;
		/// <summary>
		/// Tick number at which the timer retries. It starts at 0 and TimerCounter is already 1 at
		/// the first check, so the timer sends nothing until a send callback has scheduled a tick.
		/// </summary>
		private int ScheduledDispatch;

	    public ConnectionEventController(string url)
		{
			HomeURL = url;
			// Both collections are created when absent, so later code can count, add and remove
			// without null checks.
			if (Properties.Settings.Default.MessageQueue == null)
			{
				Properties.Settings.Default.MessageQueue = new StringCollection();
			}
			if (Properties.Settings.Default.LicenseQueue == null)
			{
				Properties.Settings.Default.LicenseQueue = new StringCollection();
			}

			SendingTimer = new DispatcherTimer();
			SendingTimer.Tick += OnSendingTimer;
			SendingTimer.Interval = new TimeSpan(0, 0, 1);
			SendingTimer.Start();
	    }

		public void OnConnectionEvent(string type, string license, string agent, ulong timestamp, string message)
		{
			if (type == "connectionLost")
			{
				CheckConnection(timestamp, license, agent);
			}

			AddMessageToQueue(message, license);
		}

		private void CheckConnection(ulong timestamp, string license, string agent)
		{
			WebappCheckSuccess = false;
			ExternalCheckSuccess = false;
			
			bool networkReachable = false;
			{
				int Desc;
				// The web checks run only when Windows reports a connection; otherwise both flags
				// stay false. Any exception while opening a URL counts as a failed check.
				if (InternetGetConnectedState(out Desc, 0))
				{
					networkReachable = true;

					try
					{
						using (var client = new WebClient())
						using (var stream = client.OpenRead(HomeURL))
						{
							WebappCheckSuccess = true;
						}
					}
					catch
					{
						WebappCheckSuccess = false;
					}

					try
					{
						using (var client = new WebClient())
						using (var stream = client.OpenRead("https://www.google.com"))
						{
							ExternalCheckSuccess = true;
						}
					}
					catch
					{
						ExternalCheckSuccess = false;
					}
				}
			}

			string debug = String.Format("webapp: {1}[reachable {0}], external: {2}[reachable {0}]",
										 networkReachable ? 1 : 0,
										 WebappCheckSuccess ? 1 : 0,
										 ExternalCheckSuccess ? 1 : 0);

			Logger.LogInfo("Connection check result - {0}", debug);
			
			string connectionLostMessage = String.Format("connectionLost - agentID: {0}, {1}, timestamp: {2}", agent, debug, timestamp);
			AddMessageToQueue(connectionLostMessage, license);
		}

		private void AddMessageToQueue(string message, string license)
		{
			// Messages and licenses are appended together, so the entries at the same index belong
			// together. Once 100 messages are queued, new ones are dropped, but a send is still
			// attempted.
			if (Properties.Settings.Default.MessageQueue.Count < 100)
			{
				Properties.Settings.Default.MessageQueue.Add(message);
				Properties.Settings.Default.LicenseQueue.Add(license);
				Properties.Settings.Default.Save();
			}
			else
			{
				Logger.LogWarning("Event message queue full - message not added: {0}", message);
			}

			SendPendingMessages();
		}
		
		private void OnSendingTimer(object sender, EventArgs e)
		{
			TimerCounter++;
			if (ScheduledDispatch == TimerCounter)
			{
				SendPendingMessages();
			}
		}

		public void SendPendingMessages()
		{
			// SendingInProgress limits sending to one message at a time; each callback clears it.
			if (SendingInProgress == false && Properties.Settings.Default.MessageQueue.Count > 0)
			{
				SendingInProgress = true;

				string message = "";
				string license = "";
				// Only the head entries are read; an empty head message is never sent.
				var eMessage = Properties.Settings.Default.MessageQueue.GetEnumerator();
				var eLicense = Properties.Settings.Default.LicenseQueue.GetEnumerator();
				if (eMessage.MoveNext())
				{
					message = eMessage.Current;
				}
				if (eLicense.MoveNext())
				{
					license = eLicense.Current;
				}

				if (message.Length > 0)
				{
					ApiController.Instance.SendMessageToQueue(
						message,
						license,
						delegate () {
							// On success the head pair is removed from both queues, the backoff
							// resets, and the next send runs two ticks (about two seconds) later,
							// unless a later tick is already scheduled.
							Properties.Settings.Default.MessageQueue.RemoveAt(0);
							Properties.Settings.Default.LicenseQueue.RemoveAt(0);
							SendingInProgress = false;
							SendingInterval = 0;
							if (ScheduledDispatch <= TimerCounter)
							{
								ScheduledDispatch = TimerCounter + 2;
							}
						},
						delegate () {
							SendingInProgress = false;
							// On failure the delay grows one minute per attempt: after the third
							// consecutive failure, SendingInterval is 3 and the retry comes 180
							// ticks later. The delay stops growing at 600 ticks.
							if (SendingInterval < 10)
							{
								SendingInterval++;
							}
							if (ScheduledDispatch <= TimerCounter)
							{
								ScheduledDispatch = TimerCounter + (SendingInterval * 60);
							}
						}
					);
				}
			}
		}
	}
}
