/*
 * Serves as the base for mediation extras: subclasses name the Android and iOS builder classes,
 * and all of them share a string-to-string Extras dictionary that is attached to an ad request.
 */
using System.Collections.Generic;

namespace GoogleMobileAds.Api.Mediation
{
  /// <summary>
  /// The base class of all mediation extras builders.
  /// 
  /// Extras are additional pieces of data that are used by ad adapters to customize how
  /// ad requests are handled. A few examples of extras are enabling personalized advertising when
  /// available on the network, labeling an ad request as originating from a child-directed service,
  /// and indicating that an ad should support a particular color schema.
  /// 
  /// Ad mediation custom event developers use extras to toggle custom features of their ad
  /// implementation using data contained in the ad request.
  /// </summary>
  public abstract class MediationExtras
  {
    public MediationExtras()
    {
      // Extras starts empty rather than null, so subclasses can add entries at once; the protected
      // setter still lets them replace the whole dictionary.
      this.Extras = new Dictionary<string, string>();
    }

    /// <summary>
    /// The class name of the Android MediationExtrasBuilder.
    /// </summary>
    /// <value>The android class path.</value>
    public abstract string AndroidMediationExtraBuilderClassName { get; }

    /// <summary>
    /// The class name of the iOS MediationExtrasBuilder.
    /// </summary>
    /// <value>The ios class path.</value>
    public abstract string IOSMediationExtraBuilderClassName { get; }

    /// <summary>
    /// A Dictionary of extras that can be attached to an AdRequest.
    /// </summary>
    /// <value>The extras.</value>
    public Dictionary<string, string> Extras { get; protected set; }
  }
}
