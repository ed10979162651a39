// Stand-in for the cross-promotion ad service (namespace DrariVo: Palantir, PalantirAdUnit, CrossPromoTitle, PromoStatus,
// AppWallData). The promo server is replaced by StubData/palantir_titles.json; icon and banner addresses are local PNG files.
// The game's display units (PalantirAppWall, PalantirInterstitial, ...) are reached only through GameObjects and messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace DrariVo
{
	public enum PromoStatus { NONE, NEW, HOT }

	public class AppWallData
	{
		public Dictionary<string, string> headerText = new Dictionary<string, string>();
	}

	public class CrossPromoTitle
	{
		public string uid;
		public int promoVer;
		public PromoStatus promoStatus;
		public string appIconAndroid;
		public string urlAndroid;
		public Texture2D iconTexture2D;
		public Texture2D bannerTexture2D;
		internal string bundleId;
		internal Dictionary<string, string> names = new Dictionary<string, string>();
		internal Dictionary<string, string> descs = new Dictionary<string, string>();

		// lang null means the service's current language; a missing text falls back to English.
		public string getAppName(string lang) { return text(names, lang); }
		public string getShortDesc(string lang) { return text(descs, lang); }
		public string getUrl() { return urlAndroid; }
		public string getAppBundleId() { return bundleId; }

		static string text(Dictionary<string, string> d, string lang)
		{
			string s;
			return d.TryGetValue(lang ?? Palantir.Instance.getLanguageKey(), out s) || d.TryGetValue("en", out s) ? s : "";
		}
	}

	public class Palantir
	{
		static Palantir instance;

		static Palantir()
		{
			Host.Resetting += () => instance = null;
		}

		public static Palantir Instance { get { return instance ?? (instance = new Palantir()); } }

		public string AppUid;
		public AppWallData appWallData = new AppWallData();
		// The titles the service holds, by uid (what PalantirAppWall.loadData takes).
		public Dictionary<string, CrossPromoTitle> titles = new Dictionary<string, CrossPromoTitle>();
		readonly List<string> order = new List<string>();
		string language = "en";
		readonly HashSet<string> shown = new HashSet<string>();

		Palantir()
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "StubData");
			string file = Path.Combine(dir, "palantir_titles.json");
			if (!File.Exists(file)) {
				log("no title data at " + file);
				return;
			}
			using (var doc = JsonDocument.Parse(File.ReadAllText(file))) {
				var root = doc.RootElement;
				AppUid = root.GetProperty("appUid").GetString();
				appWallData.headerText = texts(root, "headerText");
				order.AddRange(root.GetProperty("order").EnumerateArray().Select(e => e.GetString()));
				foreach (var t in root.GetProperty("titles").EnumerateArray()) {
					var title = new CrossPromoTitle {
						uid = t.GetProperty("uid").GetString(),
						bundleId = t.GetProperty("bundleId").GetString(),
						promoVer = t.GetProperty("promoVer").GetInt32(),
						promoStatus = Enum.Parse<PromoStatus>(t.GetProperty("promoStatus").GetString()),
						urlAndroid = t.GetProperty("urlAndroid").GetString(),
						names = texts(t, "name"),
						descs = texts(t, "desc"),
					};
					JsonElement e;
					if (t.TryGetProperty("icon", out e))
						title.appIconAndroid = new Uri(Path.Combine(dir, e.GetString())).AbsoluteUri;
					if (t.TryGetProperty("banner", out e) && File.Exists(Path.Combine(dir, e.GetString()))) {
						title.bannerTexture2D = new Texture2D(2, 2, TextureFormat.ARGB32, false);
						title.bannerTexture2D.LoadImage(File.ReadAllBytes(Path.Combine(dir, e.GetString())));
						title.bannerTexture2D.name = Path.GetFileNameWithoutExtension(e.GetString());
					}
					titles[title.uid] = title;
				}
			}
		}

		static Dictionary<string, string> texts(JsonElement parent, string name)
		{
			JsonElement e;
			return parent.TryGetProperty(name, out e) ? e.EnumerateObject().ToDictionary(p => p.Name, p => p.Value.GetString()) : new Dictionary<string, string>();
		}

		public void setLanguage(string lang) { language = lang; }
		public string getLanguageKey() { return language; }
		public List<string> getAppWallOrderedList() { return new List<string>(order); }

		public void log(string s)
		{
			Debug.Log("palantir: " + s);
		}

		IEnumerable<CrossPromoTitle> others()
		{
			return order.Where(titles.ContainsKey).Concat(titles.Keys.Except(order)).Distinct()
				.Where(uid => uid != AppUid).Select(uid => titles[uid]);
		}

		// The promo server's cap: each title is offered once a session, so later rounds fall back to the mediation's ads.
		public bool isEligibleToShowInterstitial() { return others().Any(t => !shown.Contains(t.uid)); }
		public bool isAdReady() { return others().Any(t => !shown.Contains(t.uid) && t.bannerTexture2D != null); }

		// Shows the next ready title not yet shown, in the app wall's order.
		public void showInterstitial()
		{
			var ready = others().Where(t => !shown.Contains(t.uid) && t.bannerTexture2D != null).ToList();
			var prefab = Resources.Load("PalantirInterstitial");
			if (ready.Count == 0 || prefab == null) {
				log(ready.Count == 0 ? "no interstitial ready" : "no PalantirInterstitial prefab");
				return;
			}
			var title = ready[0];
			shown.Add(title.uid);
			log("interstitial " + title.uid);
			var go = (GameObject)UnityEngine.Object.Instantiate(prefab);
			go.SendMessage("loadBanner", title);
			go.SendMessage("show");
		}
	}

	public class PalantirAdUnit : MonoBehaviour
	{
		public virtual void show()
		{
			gameObject.SetActive(true);
			Palantir.Instance.log("show " + name);
		}

		public virtual void hide()
		{
			Palantir.Instance.log("hide " + name);
		}

		// Robert Penner's easing equations: t elapsed time, b start value, c change, d duration, s overshoot.
		public float easeInOutBack(float t, float b, float c, float d, float s)
		{
			s *= 1.525f;
			t /= d / 2;
			if (t < 1) return c / 2 * (t * t * ((s + 1) * t - s)) + b;
			t -= 2;
			return c / 2 * (t * t * ((s + 1) * t + s) + 2) + b;
		}

		public float easeInOutCubic(float t, float b, float c, float d)
		{
			t /= d / 2;
			if (t < 1) return c / 2 * t * t * t + b;
			t -= 2;
			return c / 2 * (t * t * t + 2) + b;
		}
	}
}
