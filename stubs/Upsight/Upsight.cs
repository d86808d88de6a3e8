// Stand-in for the Upsight marketing SDK: a content request only prints its placement.
using System.Collections.Generic;
using UnityEngine;

public static class Upsight {
    public static void sendContentRequest(string placement, bool showOverlay, bool animate, Dictionary<string, object> data) {
        Player.Print("upsight: " + placement);
    }
}
