/* Stand-in for the SolvoRioProtocol native library (sign-in, payment and analytics platform) that
 * src/SolvoRio/Parent/SolvoRio.cs imports. No platform is reached: nothing is sent back to the
 * registered Unity object, no login succeeds, a payment stays unpaid, queries answer false or 0,
 * and events are only counted. C# bool crosses as a 4-byte int. */
#include <string.h>

static char listenerObject[256];
static char listenerMethod[256];
static int inited;
static int debugMode;
static int eventCount;
static int loginRequests;
static int payRequests;

void SolvoRio_nativeRegister(const char *gameObjectName, const char *methodName)
{
	strncpy(listenerObject, gameObjectName ? gameObjectName : "", sizeof listenerObject - 1);
	strncpy(listenerMethod, methodName ? methodName : "", sizeof listenerMethod - 1);
}

void SolvoRio_nativeInit(const char *gameId, const char *gameName, int isLandScape) { inited = 1; }
void SolvoRio_nativeDebugMode(void) { debugMode = 1; }
void SolvoRio_nativeOnEvent(const char *gameId, const char *eventType, const char *eventData, int policyType, int isCollectBaseData) { eventCount++; }
void SolvoRio_nativeLogin(int isAutologin, const char *other) { loginRequests++; }
void SolvoRio_nativeLoginExtend(int type, const char *extra) { loginRequests++; }
void SolvoRio_nativePay(const char *zoneId, const char *productId, const char *productName, int amount, int exchangeRatio, const char *extra) { payRequests++; }
int SolvoRio_nativeIsLogined(void) { return 0; }
int SolvoRio_nativeHasSwitchUser(void) { return 0; }
int SolvoRio_nativeHasUserCenter(void) { return 0; }
int SolvoRio_nativeHasOffelineLogin(void) { return 0; }
int SolvoRio_nativeHasRealNameAuth(void) { return 0; }
int SolvoRio_nativeHasQuitDialog(void) { return 0; }
int SolvoRio_nativeGetPlatformId(void) { return 0; }
const char *SolvoRio_nativeGetUserInfo(void) { return ""; }
