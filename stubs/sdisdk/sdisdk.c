/*
 * Stand-in for the native SDI SDK (sdisdk.dll) and for the printers on the network.
 * The real SDK and the printers cannot be had here: this small library exports the SDI_*
 * entries that SdiSdkMarshaller declares and does the SDK's work on a stand-in network.
 * Settings: SDISDK_FIREWALL=1 says a firewall application is present on this computer.
 */
#include <arpa/inet.h>
#include <ctype.h>
#include <stdbool.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

enum
{
    Success = 0, Failure = 1, SyntaxError = 2, GeneralError = 3, IPNotSupported = 24
};

static int log_level;
static bool started, open_fw;

static int logged(const char *entry, int result)
{
    if (log_level > 0)
        fprintf(stderr, "sdisdk: %s returned %d\n", entry, result);
    return result;
}

#define RETURN(result) return logged(__func__, (result))

static const char *text(const char *s)
{
    return s ? s : "";
}

static bool is_ipv4(const char *s)
{
    struct in_addr a;
    return inet_pton(AF_INET, text(s), &a) == 1;
}

static bool is_ipv6(const char *s)
{
    struct in6_addr a;
    return inet_pton(AF_INET6, text(s), &a) == 1;
}

/* Writes the 12 hex digits of a MAC address, lower case, to out; false when s is not one. */
static bool mac_digits(const char *s, char out[13])
{
    int n = 0;
    for (s = text(s); *s; s++)
    {
        if (*s == ':' || *s == '-')
            continue;
        if (!isxdigit((unsigned char)*s) || n == 12)
            return false;
        out[n++] = (char)tolower((unsigned char)*s);
    }
    out[n] = 0;
    return n == 12;
}

static bool is_hostname(const char *s)
{
    size_t label = 0, len = strlen(text(s));
    if (is_ipv4(s) || is_ipv6(s))
        return true;
    if (len == 0 || len > 253)
        return false;
    for (size_t i = 0; i <= len; i++)
    {
        if (s[i] == '.' || s[i] == 0)
        {
            if (label == 0 || label > 63 || s[i - 1] == '-')
                return false;
            label = 0;
        }
        else if (!isalnum((unsigned char)s[i]) && (s[i] != '-' || label == 0))
            return false;
        else
            label++;
    }
    return true;
}

static bool is_mask(const char *s)
{
    struct in_addr a;
    if (inet_pton(AF_INET, text(s), &a) != 1)
        return false;
    unsigned m = ntohl(a.s_addr);
    return m != 0 && ((~m + 1) & ~m) == 0;
}

/* 1 to max characters, each printable and none of them in bad. */
static bool is_printable(const char *s, size_t max, bool space, const char *bad)
{
    size_t len = strlen(text(s));
    if (len == 0 || len > max)
        return false;
    for (; *s; s++)
        if (!isprint((unsigned char)*s) || (*s == ' ' && !space) || strchr(bad, *s))
            return false;
    return true;
}

static bool is_port_name(const char *s)
{
    return is_printable(s, 63, true, ",\\/");
}

static int check(bool ok)
{
    return ok ? Success : SyntaxError;
}

static int socket_opens(int family)
{
    int fd = socket(family, SOCK_DGRAM, 0);
    if (fd < 0)
        return IPNotSupported;
    close(fd);
    return Success;
}

int SDI_setLoggingLevel(int level)
{
    if (level < 0 || level > 3)
        RETURN(SyntaxError);
    log_level = level;
    RETURN(Success);
}

int SDI_startup(bool openFwApplicationException)
{
    started = true;
    open_fw = openFwApplicationException;
    RETURN(Success);
}

int SDI_shutdown(bool closeFwApplicationException)
{
    if (!started)
        RETURN(GeneralError);
    started = false;
    RETURN(Success);
}

int SDI_isIPAvailable(void) { RETURN(socket_opens(AF_INET)); }
int SDI_isIPv6Available(void) { RETURN(socket_opens(AF_INET6)); }
int SDI_FirewallIsEnabled(void) { RETURN(strcmp(text(getenv("SDISDK_FIREWALL")), "1") == 0 ? Success : Failure); }

int SDI_isValidIPAddress(const char *s) { RETURN(check(is_ipv4(s))); }
int SDI_isValidIPv6Address(const char *s) { RETURN(check(is_ipv6(s))); }
int SDI_isValidIPHostname(const char *s) { RETURN(check(is_hostname(s))); }
int SDI_isValidSubnetMask(const char *s) { RETURN(check(is_mask(s))); }
int SDI_isValidPortName(const char *s) { RETURN(check(is_port_name(s))); }

int SDI_isValidMACAddress(const char *s)
{
    char digits[13];
    RETURN(check(mac_digits(s, digits)));
}
