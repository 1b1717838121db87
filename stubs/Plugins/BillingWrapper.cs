// Stand-in for the Java billing plugin "com.valrerio.billing.BillingWrapper" (Android in-app billing, rating the game,
// opening urls), written from the game's calls (BillingWrapper.cs). The engine stand-in's AndroidJavaObject creates it
// by the Java class name and calls its methods by name. It answers through the registered callbacks as
// UnitySendMessage does; every purchase is answered unpaid (CANCELED) unless a test sets `answer`.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.valrerio.billing {
	
	public class BillingWrapper {
		
		public static string answer = "CANCELED";	// the purchaseState of the answers: PURCHASED, CANCELED or REFUNDED
		public static int ratings;
		public static List<string> openedUrls = new List<string>();
		
		static Dictionary<string, string[]> callbacks = new Dictionary<string, string[]>();	// event -> game object, method
		
		public static void registerCallback(string eventName, string gameObjectName, string method) {
			callbacks[eventName] = new string[] { gameObjectName, method };
		}
		
		public void checkBillingSupported() {
			Answer("onBillingSupported", "true");
		}
		
		public void requestPurchase(string itemId, string developerPayload) {
			Answer("onPurchaseStateChanged", "purchaseState:" + answer + ";itemId:" + itemId + ";quantity:1;purchaseTime:"
				+ DateTime.Now.Ticks + ";developerPayload:" + developerPayload);
		}
		
		public void rateGame() {
			ratings++;
		}
		
		public static void openUrl(string url) {
			openedUrls.Add(url);
		}
		
		// UnitySendMessage(gameObjectName, method, text) to a registered callback
		static void Answer(string eventName, string text) {
			string[] callback;
			if(callbacks.TryGetValue(eventName, out callback))
				GameObject.Find(callback[0]).SendMessage(callback[1], text);
		}
	}
}
