using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test: fresh saved preferences, signed out, printed output captured, a repeatable layout.
public abstract class GameFixture : IDisposable {
    readonly StringWriter log = new StringWriter();
    readonly string prefs = Path.GetTempFileName();

    protected GameFixture() {
        Environment.SetEnvironmentVariable("PLAYER_PREFS", prefs);
        EngineHost.Out = log;
        UnityEngine.Random.InitState(3);
        PlayGamesPlatform.Instance?.SignOut();
        PlayerPrefs.SetInt("AutoLogIn", 0);
    }

    public void Dispose() => File.Delete(prefs);

    // Runs command lines ("start SCENE" starts the program on a scene); returns what they printed.
    protected string Run(params string[] lines) {
        int n = log.GetStringBuilder().Length;
        foreach (var l in lines)
            if (l.StartsWith("start ")) Program.Start(l.Substring(6)); else Program.Execute(l);
        return log.ToString().Substring(n);
    }

    protected string Until(Func<bool> done) {
        int n = log.GetStringBuilder().Length;
        for (int i = 0; i < 2000 && !done(); i++) Program.Execute("wait 0.02");
        return log.ToString().Substring(n);
    }

    protected static void Has(string o, params string[] parts) {
        foreach (var p in parts) Assert.Contains(p, o);
    }

    protected static GameController GC => Object.FindObjectOfType<GameController>();
    protected static PlayerController P => Object.FindObjectOfType<PlayerController>();
    protected static BlastRotator2D Next => Object.FindObjectsOfType<BlastRotator2D>()
        .Where(r => r.transform.position.y > P.surface.transform.position.y + 1).OrderBy(r => r.transform.position.y).First();
    // The cover under every menu takes taps until it has faded out.
    protected static bool Covered => GameObject.Find("HideImage").GetComponent<Image>().raycastTarget;

    // Waits for the moment a tap lands on t (the next circle up by default), taps, and runs to the landing
    // (or death), calling inFlight before each frame of the flight.
    protected string Land(BlastRotator2D t = null, Action inFlight = null) {
        t = t ?? Next;
        Until(() => WouldLand(t) && !Covered);
        return Run("tap") + Until(() => {
            if (!P || P.surface) return true;
            inFlight?.Invoke();
            return false;
        });
    }

    // Taps while facing sideways: into a wall, down into the lava; runs until the end menu has typed in.
    protected string Die() {
        Until(() => Mathf.Abs(P.transform.up.x) > .95f && !Covered);
        return Run("tap") + Until(() => !P) + Run("wait 1");
    }

    protected BlastRotator2D Swap(Transform prefab) {
        var n = Next;
        Object.Destroy(n.gameObject);
        return Object.Instantiate(prefab, n.transform.position, Quaternion.identity).GetComponent<BlastRotator2D>();
    }

    protected static Transform Coin(int n = 1) {
        Transform c = null;
        while (n-- > 0) c = Object.Instantiate(GC.coinPrefab, P.transform.position, Quaternion.identity);
        return c;
    }

    // The tap lets go 5 frames after it starts (the circle turns meanwhile), then the launch flies under
    // gravity; it lands if the first circle it reaches is t, met less than a radius off centre.
    static bool WouldLand(BlastRotator2D t) {
        var p = P;
        var s = p.surface.transform;
        var q = Quaternion.AngleAxis(p.surface.rotateSpeed * .09f, Vector3.forward);
        Vector2 x = s.position + q * (p.transform.position - s.position), v = q * p.transform.up * p.blastPower;
        for (int k = 1; k < 150 && Mathf.Abs(x.x) < 3.7f; k++) {
            v += Physics2D.gravity * .02f;
            x += v * .02f;
            var r = Object.FindObjectsOfType<BlastRotator2D>()
                .FirstOrDefault(c => k > 5 && Vector2.Distance(x, c.transform.position) < c.transform.lossyScale.x + .25f);
            if (!r) continue;
            Vector2 d = (Vector2)t.transform.position - x;
            return r == t && Mathf.Abs(d.x * v.y - d.y * v.x) / v.magnitude < t.transform.lossyScale.x;
        }
        return false;
    }
}
