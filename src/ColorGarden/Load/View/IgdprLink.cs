/*
 * GDPR link view that raises LinkClicked with which of two links was clicked.
 */
using System;

namespace ColorGarden.Load.View
{
    public enum GdprLinkType
    {
        TermOfUse,
        PrivacyPolicy
    }

    public interface IGdprLink
    {
        event Action<GdprLinkType> LinkClicked;
    }
}
