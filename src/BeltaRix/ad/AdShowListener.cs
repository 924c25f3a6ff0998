namespace BeltaRix.ad {
    /// <summary>
    /// The game subclasses this to hear of an ad it shows; the base class does nothing.
    /// </summary>
    public class AdShowListener {
        public virtual void onAdShow(string adUnitId) { }
        public virtual void onAdClicked(string adUnitId) { }
        public virtual void onError(string adUnitId, string errorMsg) { }
        public virtual void onClose(string adUnitId) { }
        public virtual void onDissmiss(string adUnitId) { }
    }
}
