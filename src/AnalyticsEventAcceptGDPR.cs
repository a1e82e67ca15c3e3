using System.Collections.Generic;

/// <summary>
/// Sent when the player accepts the terms: the privacy policy and terms links shown, and the
/// version of the terms.
/// </summary>
public class AnalyticsEventAcceptGDPR : AnalyticsEventBase
{
    public string PrivacyPolicyLink;

    public string TermsOfUseLink;

    public int GdprVersion;

    public override string EventName => AnalyticsEventTypes.AcceptGDPR;

    public override Dictionary<string, object> Data
    {
        get
        {
            var data = base.Data;

            data.Add("PrivacyPolicyLink", PrivacyPolicyLink);
            data.Add("TermsOfUseLink", TermsOfUseLink);
            data.Add("GdprVersion", GdprVersion);

            return data;
        }
    }
}
