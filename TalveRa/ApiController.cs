/*
 * A single shared instance wraps one HttpClient, with a 20 second timeout, base address and JSON
 * Accept header taken from settings, and posts multipart forms to two endpoints. One endpoint
 * receives a zipped log file for a customer login and the other receives a connection-event
 * message for a queue. Both methods return as soon as the send has started. The outcome arrives
 * later, on a thread-pool continuation, through the caller's success or failure callback. Errors
 * while building the request are caught at once and go to the same failure callback, so callbacks
 * may run on the calling thread or on another thread.
 */
using System;
using System.IO;
using System.Web;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows;
using CefSharp;
using CefSharp.Wpf;

namespace TalveRa
{
	class ApiController
	{
		/// <summary>
		/// Created when the type is first used, reading settings at that moment; an invalid ApiUrl
		/// makes the type initializer throw.
		/// </summary>
		private static readonly ApiController instance = new ApiController();

		private HttpClient Client;

		private ApiController()
		{
			Client = new HttpClient();
			// When this expires, the send task ends as canceled and reaches the final else branch
			// of the continuations.
			Client.Timeout = new TimeSpan(0, 0, 20);
			Client.BaseAddress = new Uri(Properties.Settings.Default.ApiUrl);
			Client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
		}
		
		public static ApiController Instance
		{
			get { return instance; }
		}

		public void SendLogs(string path, string email, string description, Action onSucccess, ApiFailureDelegate onFailure)
		{
			// The endpoint is built from the full ApiUrl as an absolute URI, so BaseAddress plays
			// no part in these requests.
			string url = Properties.Settings.Default.ApiUrl;
			string userAgent = Properties.Settings.Default.UserAgent;

			// This check sits outside the try, so a null email throws to the caller instead of
			// reaching onFailure.
			if (email.Length == 0)
			{
				email = Properties.Settings.Default.AgentLogin;
			}

			if (email.Length > 0 && url.Length > 0)
			{
				try
				{
					// For example, url "base/" and email "a@b" give
					// "base/crm/customers/login/a%40b/logs".
					string endpointUrl = String.Format("{0}/crm/customers/login/{1}/logs", url.TrimEnd('/'), HttpUtility.UrlEncode(email));

					string debugRequest = String.Format("API request: {0}", endpointUrl);
					Logger.LogInfo(debugRequest);

					var request = new HttpRequestMessage() {
						RequestUri = new Uri(endpointUrl),
						Method = HttpMethod.Post,
					};
					request.Headers.Add("x-api-version", "crm");

					var form = new MultipartFormDataContent();
					// The keys carry literal quotes so the Content-Disposition names go out
					// quoted.
					var valueStreams = new[] {
						new KeyValuePair<string, string>("\"user_agent\"", userAgent),
						new KeyValuePair<string, string>("\"description\"", description)
					};
					foreach (var x in valueStreams)
					{
						form.Add(new StringContent(x.Value), x.Key);
					}

					// The whole file is read into memory here; a missing or locked file throws
					// into the catch below.
					var filestream = new ByteArrayContent(File.ReadAllBytes(path));
					filestream.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") {
						Name = "\"attachments\"",
						FileName = String.Format("\"{0}\"", Path.GetFileName(path))
					};
					// The part is labelled zip whatever the file actually contains.
					filestream.Headers.ContentType = new MediaTypeHeaderValue("application/zip");
					form.Add(filestream);

					request.Content = form;
					var task = Client.SendAsync(request);

					// By the time this lambda runs on the thread pool, SendLogs has already
					// returned.
					task.ContinueWith(async t => {
						if (t.Status == TaskStatus.RanToCompletion && t.Result.IsSuccessStatusCode)
						{
							HttpResponseMessage resp = t.Result;
							string response = await resp.Content.ReadAsStringAsync();

							Logger.LogInfo("SendLogs response: {0}", response);

							onSucccess();
						}
						else if (t.Status == TaskStatus.RanToCompletion)
						{
							HttpResponseMessage resp = t.Result;
							// The placeholders are swapped, so the log shows the reason phrase
							// before the status code.
							Logger.LogError("SendLogs error: {1} - {0}", resp.StatusCode, resp.ReasonPhrase);

							string content = await resp.Content.ReadAsStringAsync();
							Logger.LogInfo("SendLogs response: {0}", content);

							onFailure(true, String.Format("Error: {0} - {1}\n{2}", (int)resp.StatusCode, resp.ReasonPhrase, content));
						}
						else
						{
							Logger.LogError("Send logs task failed");
							// A canceled task, such as one that timed out, has no Exception, so
							// only the generic line is logged.
							if (t.Exception != null)
							{
								var exc = t.Exception.Flatten();
								foreach (var ex in exc.InnerExceptions)
								{
									Logger.LogError("Task exception: {0}", ex.ToString());
								}
							}
							onFailure(true, "Send logs task failed");
						}
					}, TaskScheduler.Default);
				}
				catch (Exception ex)
				{
					Logger.LogError("SendLogs exception {0}", ex.ToString());
					// This covers only building and starting the request; errors after SendAsync
					// go through the continuation.
					onFailure(true, ex.ToString());
				}
			}
			else
			{
				
				// Both checks run, so both messages can be logged together.
				if (url.Length == 0)
				{
					Logger.LogError("SendLogs - empty API url");
				}
				if (email.Length == 0)
				{
					Logger.LogError("SendLogs - empty email");
				}
				onFailure(true, "Credentials are missing.");
			}
		}

		public void SendMessageToQueue(string message, string license, Action onSucccess, Action onFailure)
		{
			// Uses QueueUrl, but the shared client still applies its timeout and JSON Accept
			// header.
			string url = Properties.Settings.Default.QueueUrl;

			if (url.Length > 0)
			{
				try
				{
					string endpointUrl = String.Format("{0}/logs", url.TrimEnd('/'));

					var request = new HttpRequestMessage() {
						RequestUri = new Uri(endpointUrl),
						Method = HttpMethod.Post,
					};

					var form = new MultipartFormDataContent();
					var valueStreams = new[] {
						new KeyValuePair<string, string>("\"licence_id\"", license),
						new KeyValuePair<string, string>("\"message\"", message),
						new KeyValuePair<string, string>("\"event_id\"", "SCConnectionEvent"),
					};
					foreach (var x in valueStreams)
					{
						form.Add(new StringContent(x.Value), x.Key);
					}

					request.Content = form;
					var task = Client.SendAsync(request);
					
					task.ContinueWith(async t => {
						if (t.Status == TaskStatus.RanToCompletion && t.Result.IsSuccessStatusCode)
						{
							HttpResponseMessage resp = t.Result;
							string response = await resp.Content.ReadAsStringAsync();

							Logger.LogInfo("SendMessageToQueue response: {0}", response);

							onSucccess();
						}
						else if (t.Status == TaskStatus.RanToCompletion)
						{
							HttpResponseMessage resp = t.Result;
							Logger.LogError("SendMessageToQueue error: {1} - {0}", resp.StatusCode, resp.ReasonPhrase);

							string content = await resp.Content.ReadAsStringAsync();
							Logger.LogInfo("SendLogs response: {0}", content);

							// The caller gets no details; the status and body appear only in the
							// log.
							onFailure();
						}
						else
						{
							Logger.LogError("Send message to Queue task failed");
							if (t.Exception != null)
							{
								var exc = t.Exception.Flatten();
								foreach (var ex in exc.InnerExceptions)
								{
									Logger.LogError("Task exception: {0}", ex.ToString());
								}
							}
							onFailure();
						}
					}, TaskScheduler.Default);
				}
				catch (Exception ex)
				{
					Logger.LogError("SendMessageToQueue exception {0}", ex.ToString());
					onFailure();
				}
			}
			else
			{
				// On this path neither callback is invoked.
				Logger.LogError("SendMessageToQueue - empty Queue url");
			}
		}
	}
}
