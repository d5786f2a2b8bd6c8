/*
 * Posts a product's receipt to the validation URL and hands the deserialized answer to the
 * callback. When there is no URL or no receipt, ValidateReceipt answers null at once; otherwise
 * Validate runs as a coroutine on the resolved UpdateProvider, polling the send and the read each
 * frame.
 */
using System;
using System.Collections;
using System.Net.Http;
using DraviBex.ServerShared;
using DraviBex.Utils;
using Newtonsoft.Json;
using UnityDI;
using UnityEngine;
using UnityEngine.Purchasing;

namespace IapValidator {
	/// <summary>
	/// Asks the game's receipt validation service whether a store receipt is genuine. The answer
	/// comes on the game's thread; it is null when the service could not be asked or did not answer.
	/// </summary>
	public class IapValidatorClient {
		/// <summary>
		/// Shared by all instances; a call not answered within ten seconds is cancelled and so
		/// reported as null.
		/// </summary>
		private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		private readonly string _url;

		public IapValidatorClient(string url) {
			_url = url;
		}

		public void ValidateReceipt(Product product, Action<Product, IapValidateResult> onResult) {
			if (string.IsNullOrEmpty(_url) || product == null || !product.hasReceipt) {
				onResult(product, null);
				return;
			}

			ContainerHolder.Container.Resolve<UpdateProvider>().StartCoroutine(Validate(product, onResult));
		}

		private IEnumerator Validate(Product product, Action<Product, IapValidateResult> onResult) {
			var post = Http.PostAsync(_url, new StringContent(product.receipt));
			// Polling until completion means post.Result is read only once the task is done, so it
			// never blocks the frame.
			yield return new WaitWhile(() => !post.IsCompleted);
			if (post.IsCanceled || post.IsFaulted || !post.Result.IsSuccessStatusCode) {
				Debug.LogWarning("Receipt of " + product.definition.id + " not validated: the validation service did not answer");
				onResult(product, null);
				yield break;
			}

			var read = post.Result.Content.ReadAsStringAsync();
			yield return new WaitWhile(() => !read.IsCompleted);
			IapValidateResult result = null;
			// A failed read leaves result null, the same answer as an unreachable service.
			if (!read.IsFaulted) {
				try {
					result = JsonConvert.DeserializeObject<IapValidateResult>(read.Result);
				}
				catch (JsonException) {
					Debug.LogWarning("Receipt of " + product.definition.id + " not validated: the validation service's answer is unreadable");
				}
			}
			onResult(product, result);
		}
	}
}
