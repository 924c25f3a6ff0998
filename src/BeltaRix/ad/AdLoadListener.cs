/*
 * Passed to preload calls as their listener, though it declares no members.
 */
namespace BeltaRix.ad {
    public class AdLoadListener {
    }
}
