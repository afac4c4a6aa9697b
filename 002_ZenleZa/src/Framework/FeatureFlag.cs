/*
 * Lists named feature flags as a plain enum whose implicit values count up from zero in
 * declaration order, so ffKSeFSrodowiskoTestowe is 0.
 */
namespace Framework
{
    public enum FeatureFlag
    {
        ffKSeFSrodowiskoTestowe,
        ffKSeFSrodowiskoDemo,
        ffKSeFTokenWParametrach,
        ffGratRozszerzonyOkresDeklaracji,
        ffTrybTestowyDokumentyPobrane,
        ffTrybTestowyDeklaracjeHTML,
        ffKSeFKreatorParametrow,
        ffOmijajPortalDokumentow,
        ffInsMonitorTesting,
        ffInsNoSecurity,
        ffEArchiwizacjaV2,
        ffKSeFNiePobierajXML,
        ffJpkBigFile,
    }
}
