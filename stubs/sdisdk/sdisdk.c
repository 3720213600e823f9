/*
 * Stand-in for the native SDI SDK (sdisdk.dll) and for the printers on the network.
 * The real SDK and the printers cannot be had here: this small library exports the SDI_*
 * entries that SdiSdkMarshaller declares and does the SDK's work on a stand-in network.
 * The network is the printers listed in the file that SDISDK_DEVICES names, one a line, as
 * key=value pairs separated by '|'; SDISDK_FIREWALL=1 says a firewall application is present.
 */
#include <arpa/inet.h>
#include <ctype.h>
#include <pthread.h>
#include <stdbool.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <time.h>
#include <unistd.h>

enum
{
    Success = 0, Failure = 1, SyntaxError = 2, GeneralError = 3, NetworkError = 4, InvalidIndex = 5,
    InvalidFilePath = 6, InvalidJetdirectCommunityName = 10, InvalidJetdirectPassword = 11,
    NotEnoughCharSpace = 17, NoDiscoveryInProgress = 19, NoPrintPathFound = 20, IPNotSupported = 24,
    DuplicatePortName = 29, InvalidIP = 31, NoV6Addresses = 33
};

#define MAX_DEVICES 64
#define VALUE_SIZE 256

static const char *const keys[] =
{
    "model", "manufacturer", "mac", "hostname", "ipv4", "subnet", "gateway", "ipv6", "ipv4domain",
    "ipv6domain", "guid", "deviceid", "jdmodel", "pmlmodel", "ports", "port", "source", "discovery",
    "scope", "community", "password"
};

enum Key
{
    MODEL, MANUFACTURER, MAC, HOSTNAME, IPV4, SUBNET, GATEWAY, IPV6, IPV4DOMAIN, IPV6DOMAIN, GUID,
    DEVICEID, JDMODEL, PMLMODEL, PORTS, PORT, SOURCE, DISCOVERY, SCOPE, COMMUNITY, PASSWORD, KEYS
};

typedef struct
{
    char v[KEYS][VALUE_SIZE];
} Device;

typedef struct
{
    Device d[MAX_DEVICES];
    int n;
} DeviceList;

typedef bool (*Callback)(unsigned progress, void *privateData, bool done);

enum Match
{
    BY_IP, BY_HOSTNAME, BY_MAC, BY_GUID, BY_TYPE
};

typedef struct
{
    enum Match match;
    char what[VALUE_SIZE], filter[VALUE_SIZE];
    unsigned type;
    Callback callback;
    void *privateData;
} Search;

static int log_level;
static bool started, open_fw;
static DeviceList network, found;
static char ports[MAX_DEVICES][VALUE_SIZE];
static int num_ports;
static Search search;
static pthread_t search_thread;
static bool running, stopping;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t changed = PTHREAD_COND_INITIALIZER;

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

static bool firewall(void)
{
    return strcmp(text(getenv("SDISDK_FIREWALL")), "1") == 0;
}

/* Reads a devices file into list; false when it cannot be read. */
static bool load(const char *path, DeviceList *list)
{
    char line[4096];
    FILE *f = fopen(text(path), "r");
    if (!f)
        return false;
    list->n = 0;
    while (fgets(line, sizeof line, f) && list->n < MAX_DEVICES)
    {
        line[strcspn(line, "\r\n")] = 0;
        if (line[strspn(line, " \t")] == 0 || line[0] == '#')
            continue;
        Device *d = &list->d[list->n++];
        memset(d, 0, sizeof *d);
        for (char *pair = strtok(line, "|"); pair; pair = strtok(NULL, "|"))
        {
            char *value = strchr(pair, '=');
            if (!value)
                continue;
            *value++ = 0;
            for (int k = 0; k < KEYS; k++)
                if (strcmp(pair, keys[k]) == 0)
                    snprintf(d->v[k], VALUE_SIZE, "%s", value);
        }
    }
    fclose(f);
    return true;
}

static void save(FILE *f, const Device *d)
{
    const char *separator = "";
    for (int k = 0; k < KEYS; k++)
    {
        if (d->v[k][0])
        {
            fprintf(f, "%s%s=%s", separator, keys[k], d->v[k]);
            separator = "|";
        }
    }
    fputc('\n', f);
}

static bool same_mac(const char *a, const char *b)
{
    char x[13], y[13];
    return mac_digits(a, x) && mac_digits(b, y) && strcmp(x, y) == 0;
}

static bool in_list(const char *list, const char *address)
{
    char copy[VALUE_SIZE], *rest;
    snprintf(copy, sizeof copy, "%s", list);
    for (char *a = strtok_r(copy, ";", &rest); a; a = strtok_r(NULL, ";", &rest))
        if (strcasecmp(a, address) == 0)
            return true;
    return false;
}

static bool is_multicast(const char *s)
{
    int first = atoi(s);
    return is_ipv4(s) && first >= 224 && first <= 239;
}

/* True when the printer answers a search of this kind. */
static bool answers(const Device *d, enum Match match, const char *what, unsigned type)
{
    char name[2 * VALUE_SIZE];
    switch (match)
    {
    case BY_IP:
        return is_multicast(what) || strcmp(d->v[IPV4], what) == 0 || in_list(d->v[IPV6], what);
    case BY_HOSTNAME:
        snprintf(name, sizeof name, "%s.%s", d->v[HOSTNAME], d->v[IPV4DOMAIN]);
        return d->v[HOSTNAME][0] && (strcasecmp(d->v[HOSTNAME], what) == 0 || strcasecmp(name, what) == 0);
    case BY_MAC:
        return same_mac(d->v[MAC], what);
    case BY_GUID:
        return d->v[GUID][0] && strcasecmp(d->v[GUID], what) == 0;
    default:
        return (atoi(d->v[DISCOVERY]) & type) != 0;
    }
}

/* Adds the printer to the discovered list unless it is listed; returns its index. */
static int add_found(const Device *d)
{
    for (int i = 0; i < found.n; i++)
        if (same_mac(found.d[i].v[MAC], d->v[MAC]))
            return i;
    if (found.n == MAX_DEVICES)
        return -1;
    found.d[found.n] = *d;
    return found.n++;
}

static void *run_search(void *unused)
{
    bool stopped = false;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < network.n; i++)
        if (answers(&network.d[i], search.match, search.what, search.type) && strstr(network.d[i].v[MODEL], search.filter))
            add_found(&network.d[i]);
    pthread_mutex_unlock(&lock);
    for (unsigned step = 1; step <= 10 && !stopped; step++)
    {
        usleep(50000);
        pthread_mutex_lock(&lock);
        stopped = stopping;
        pthread_mutex_unlock(&lock);
        if (!stopped && search.callback)
            search.callback(step * 10, search.privateData, step == 10);
    }
    pthread_mutex_lock(&lock);
    running = false;
    pthread_cond_broadcast(&changed);
    pthread_mutex_unlock(&lock);
    return unused;
}

static int start_search(enum Match match, const char *what, unsigned type, const char *filter, Callback callback, void *privateData)
{
    int result = Success;
    pthread_mutex_lock(&lock);
    if (!started || running)
        result = GeneralError;
    else if (firewall() && !open_fw)
        result = NetworkError;
    else
    {
        search.match = match;
        snprintf(search.what, VALUE_SIZE, "%s", text(what));
        snprintf(search.filter, VALUE_SIZE, "%s", text(filter));
        search.type = type;
        search.callback = callback;
        search.privateData = privateData;
        running = true;
        stopping = false;
        pthread_create(&search_thread, NULL, run_search, NULL);
        pthread_detach(search_thread);
    }
    pthread_mutex_unlock(&lock);
    return result;
}

static int stop_search(void)
{
    pthread_mutex_lock(&lock);
    bool was_running = running;
    stopping = true;
    /* A callback that stops the search runs on the search's own thread, which ends after it returns. */
    while (running && !pthread_equal(pthread_self(), search_thread))
        pthread_cond_wait(&changed, &lock);
    pthread_mutex_unlock(&lock);
    return was_running ? Success : NoDiscoveryInProgress;
}

static Device *device(int index)
{
    return index >= 0 && index < found.n ? &found.d[index] : NULL;
}

static int copy_out(const char *value, char *buffer, unsigned size, unsigned *copied)
{
    *copied = (unsigned)strlen(value) + 1;
    if (!buffer || size < *copied)
        return NotEnoughCharSpace;
    memcpy(buffer, value, *copied);
    return Success;
}

static int get_text(int index, enum Key key, char *buffer, unsigned size, unsigned *copied)
{
    Device *d = device(index);
    *copied = 0;
    return d ? copy_out(d->v[key], buffer, size, copied) : InvalidIndex;
}

static int get_number(int index, enum Key key, int *value)
{
    Device *d = device(index);
    *value = d ? atoi(d->v[key]) : 0;
    return d ? Success : InvalidIndex;
}

static void first_ipv6(const Device *d, char out[VALUE_SIZE])
{
    snprintf(out, VALUE_SIZE, "%.*s", (int)strcspn(d->v[IPV6], ";"), d->v[IPV6]);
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
    if (!load(getenv("SDISDK_DEVICES"), &network))
        network.n = 0;
    started = true;
    open_fw = openFwApplicationException;
    RETURN(Success);
}

int SDI_shutdown(bool closeFwApplicationException)
{
    if (!started)
        RETURN(GeneralError);
    stop_search();
    found.n = 0;
    started = false;
    RETURN(Success);
}

int SDI_isIPAvailable(void) { RETURN(socket_opens(AF_INET)); }
int SDI_isIPv6Available(void) { RETURN(socket_opens(AF_INET6)); }
int SDI_FirewallIsEnabled(void) { RETURN(firewall() ? Success : Failure); }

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

int SDI_discoverIP(const char *address, const char *modelFilter, Callback callback, void *privateData)
{
    if (!is_ipv4(address) && !is_ipv6(address))
        RETURN(InvalidIP);
    RETURN(start_search(BY_IP, address, 0, modelFilter, callback, privateData));
}

int SDI_discoverHostName(const char *hostname, const char *modelFilter, Callback callback, void *privateData)
{
    RETURN(start_search(BY_HOSTNAME, hostname, 0, modelFilter, callback, privateData));
}

int SDI_discoverMAC(const char *address, const char *modelFilter, Callback callback, void *privateData)
{
    char digits[13];
    if (!mac_digits(address, digits))
        RETURN(SyntaxError);
    RETURN(start_search(BY_MAC, address, 0, modelFilter, callback, privateData));
}

int SDI_discoverGUID(const char *guid, const char *modelFilter, Callback callback, void *privateData)
{
    RETURN(start_search(BY_GUID, guid, 0, modelFilter, callback, privateData));
}

int SDI_startDiscoveringDevices(const char *modelFilter, Callback callback, void *privateData,
    unsigned attempts, unsigned discoveryType, int slpHopCount, int wsdHopCount)
{
    if (attempts == 0 || slpHopCount < 0 || slpHopCount > 15 || wsdHopCount < 0 || wsdHopCount > 255)
        RETURN(SyntaxError);
    RETURN(start_search(BY_TYPE, "", discoveryType, modelFilter, callback, privateData));
}

bool SDI_isDiscoveryDone(int mseconds)
{
    struct timespec until;
    clock_gettime(CLOCK_REALTIME, &until);
    until.tv_sec += mseconds / 1000;
    until.tv_nsec += (mseconds % 1000) * 1000000L;
    if (until.tv_nsec >= 1000000000L)
    {
        until.tv_sec++;
        until.tv_nsec -= 1000000000L;
    }
    pthread_mutex_lock(&lock);
    while (running && pthread_cond_timedwait(&changed, &lock, &until) == 0)
        ;
    bool done = !running;
    pthread_mutex_unlock(&lock);
    return logged(__func__, done);
}

int SDI_stopDiscoveringDevices(void) { RETURN(stop_search()); }

int SDI_clearDiscoveredDevices(void)
{
    pthread_mutex_lock(&lock);
    found.n = 0;
    pthread_mutex_unlock(&lock);
    RETURN(Success);
}

int SDI_getNumDiscoveredDevices(int *numDevices)
{
    pthread_mutex_lock(&lock);
    *numDevices = found.n;
    pthread_mutex_unlock(&lock);
    RETURN(Success);
}

int SDI_saveDiscoveredDevices(const char *filename, int deviceIndex)
{
    if (deviceIndex != -1 && !device(deviceIndex))
        RETURN(InvalidIndex);
    FILE *f = fopen(text(filename), "w");
    if (!f)
        RETURN(InvalidFilePath);
    for (int i = 0; i < found.n; i++)
        if (deviceIndex == -1 || i == deviceIndex)
            save(f, &found.d[i]);
    fclose(f);
    RETURN(Success);
}

int SDI_restoreDiscoveredDevices(const char *filename)
{
    pthread_mutex_lock(&lock);
    bool read = load(filename, &found);
    pthread_mutex_unlock(&lock);
    RETURN(read ? Success : InvalidFilePath);
}

int SDI_getDeviceID(int i, char *b, unsigned s, unsigned *c) { RETURN(get_text(i, DEVICEID, b, s, c)); }
int SDI_getGUID(int i, char *b, unsigned s, unsigned *c) { RETURN(get_text(i, GUID, b, s, c)); }
int SDI_getHostName(int i, char *b, unsigned s, unsigned *c) { RETURN(get_text(i, HOSTNAME, b, s, c)); }
int SDI_getIPv4DomainName(int i, char *b, unsigned s, unsigned *c) { RETURN(get_text(i, IPV4DOMAIN, b, s, c)); }
int SDI_getIPv6DomainName(int i, char *b, unsigned s, unsigned *c) { RETURN(get_text(i, IPV6DOMAIN, b, s, c)); }
int SDI_getIPDefaultGateway(int i, char *b, unsigned s, unsigned *c) { RETURN(get_text(i, GATEWAY, b, s, c)); }
int SDI_getIPSubnetMask(int i, char *b, unsigned s, unsigned *c) { RETURN(get_text(i, SUBNET, b, s, c)); }
int SDI_getMACAddress(int i, char *b, unsigned s, unsigned *c) { RETURN(get_text(i, MAC, b, s, c)); }
int SDI_getManufacturer(int i, char *b, unsigned s, unsigned *c) { RETURN(get_text(i, MANUFACTURER, b, s, c)); }
int SDI_getModelName(int i, char *b, unsigned s, unsigned *c) { RETURN(get_text(i, MODEL, b, s, c)); }
int SDI_getJetdirectModelNumber(int i, char *b, unsigned s, unsigned *c) { RETURN(get_text(i, JDMODEL, b, s, c)); }
int SDI_getPMLDeviceModelNumber(int i, char *b, unsigned s, unsigned *c) { RETURN(get_text(i, PMLMODEL, b, s, c)); }

int SDI_getIPAddressSource(int i, int *source) { RETURN(get_number(i, SOURCE, source)); }
int SDI_getDiscoveryType(int i, unsigned *type) { RETURN(get_number(i, DISCOVERY, (int *)type)); }
int SDI_getScopeType(int i, unsigned *type) { RETURN(get_number(i, SCOPE, (int *)type)); }
int SDI_getJetDirectPort(int i, int *port) { RETURN(get_number(i, PORT, port)); }
int SDI_getNumJetDirectPorts(int i, int *ports) { RETURN(get_number(i, PORTS, ports)); }

int SDI_getIPAddress(int index, char *buffer, unsigned size, unsigned *copied)
{
    Device *d = device(index);
    *copied = 0;
    if (!d)
        RETURN(InvalidIndex);
    RETURN(copy_out(d->v[IPV4][0] ? d->v[IPV4] : "0.0.0.0", buffer, size, copied));
}

int SDI_getIPv6Addresses(int index, char *buffer, unsigned size, unsigned *numAddresses, unsigned *copied)
{
    Device *d = device(index);
    *numAddresses = 0;
    *copied = 0;
    if (!d)
        RETURN(InvalidIndex);
    int result = copy_out(d->v[IPV6], buffer, size, copied);
    if (d->v[IPV6][0])
    {
        *numAddresses = 1;
        for (const char *p = d->v[IPV6]; *p; p++)
            *numAddresses += *p == ';';
    }
    else if (result == Success)
        result = NoV6Addresses;
    RETURN(result);
}

int SDI_getPreferredAddress(int index, char *buffer, unsigned size, unsigned *copied, bool *addressIsIPv4)
{
    char address[VALUE_SIZE];
    Device *d = device(index);
    *copied = 0;
    *addressIsIPv4 = false;
    if (!d)
        RETURN(InvalidIndex);
    first_ipv6(d, address);
    if (!address[0])
    {
        snprintf(address, VALUE_SIZE, "%s", d->v[IPV4]);
        *addressIsIPv4 = true;
    }
    RETURN(copy_out(address, buffer, size, copied));
}

static void recommended(const Device *d, char out[VALUE_SIZE])
{
    if (d->v[IPV4][0])
        snprintf(out, VALUE_SIZE, "%s", d->v[IPV4]);
    else
        first_ipv6(d, out);
}

static int validate_port_name(const char *name)
{
    if (!is_port_name(name))
        return SyntaxError;
    for (int i = 0; i < num_ports; i++)
        if (strcasecmp(ports[i], name) == 0)
            return DuplicatePortName;
    return Success;
}

/* Makes a printer port of that name. */
static int make_port(const char *name)
{
    int result = validate_port_name(name);
    if (result == Success && num_ports == MAX_DEVICES)
        result = GeneralError;
    if (result == Success)
    {
        snprintf(ports[num_ports++], VALUE_SIZE, "%s", name);
    }
    return result;
}

static int check_community(const Device *d, const char *community)
{
    return !d->v[COMMUNITY][0] || strcmp(d->v[COMMUNITY], text(community)) == 0 ? Success : InvalidJetdirectCommunityName;
}

static int check_credentials(const Device *d, const char *community, const char *password)
{
    if (check_community(d, community) != Success)
        return InvalidJetdirectCommunityName;
    return !d->v[PASSWORD][0] || strcmp(d->v[PASSWORD], text(password)) == 0 ? Success : InvalidJetdirectPassword;
}

/* The printer on the stand-in network takes the discovered entry's new settings. */
static void update_network(const Device *d)
{
    for (int i = 0; i < network.n; i++)
        if (same_mac(network.d[i].v[MAC], d->v[MAC]))
            network.d[i] = *d;
}

static void keep(char *value, const char *given)
{
    if (text(given)[0])
        snprintf(value, VALUE_SIZE, "%s", given);
}

int SDI_isValidJetDirectCommunityName(const char *s) { RETURN(check(is_printable(s, 255, false, ""))); }
int SDI_isValidJetDirectPassword(const char *s) { RETURN(check(is_printable(s, 16, false, ""))); }
int SDI_validatePortName(const char *portname) { RETURN(validate_port_name(portname)); }

int SDI_isSetJetDirectCommunityName(int index)
{
    Device *d = device(index);
    RETURN(!d ? InvalidIndex : d->v[COMMUNITY][0] ? Success : Failure);
}

int SDI_isSetJetDirectPassword(int index)
{
    Device *d = device(index);
    RETURN(!d ? InvalidIndex : d->v[PASSWORD][0] ? Success : Failure);
}

int SDI_validateJetDirectCommunityName(int index, const char *communityName)
{
    Device *d = device(index);
    RETURN(d ? check_community(d, communityName) : InvalidIndex);
}

int SDI_validateJetDirectPassword(int index, const char *password, const char *jdCommunityName)
{
    Device *d = device(index);
    RETURN(d ? check_credentials(d, jdCommunityName, password) : InvalidIndex);
}

int SDI_recommendPortName(int index, char *buffer, unsigned size, unsigned *copied)
{
    char name[VALUE_SIZE];
    Device *d = device(index);
    *copied = 0;
    if (!d)
        RETURN(InvalidIndex);
    recommended(d, name);
    RETURN(copy_out(name, buffer, size, copied));
}

int SDI_buildIPPrintPath(int index, const char *portName)
{
    Device *d = device(index);
    RETURN(d ? make_port(portName) : InvalidIndex);
}

int SDI_configureTCPIP(int index, const char *ipaddress, const char *subnet, const char *gateway,
    const char *jdCommunityName, const char *jdPassword)
{
    Device *d = device(index);
    if (!d)
        RETURN(InvalidIndex);
    if (!is_ipv4(ipaddress))
        RETURN(InvalidIP);
    if (!is_mask(subnet) || (text(gateway)[0] && !is_ipv4(gateway)))
        RETURN(SyntaxError);
    int result = check_credentials(d, jdCommunityName, jdPassword);
    if (result != Success)
        RETURN(result);
    snprintf(d->v[IPV4], VALUE_SIZE, "%s", ipaddress);
    snprintf(d->v[SUBNET], VALUE_SIZE, "%s", subnet);
    snprintf(d->v[GATEWAY], VALUE_SIZE, "%s", text(gateway));
    snprintf(d->v[SOURCE], VALUE_SIZE, "4");
    update_network(d);
    RETURN(Success);
}

int SDI_setDeviceToAutoIP(int index)
{
    char digits[13];
    unsigned x = 0, y = 0;
    Device *d = device(index);
    if (!d)
        RETURN(InvalidIndex);
    if (mac_digits(d->v[MAC], digits))
        sscanf(digits + 8, "%2x%2x", &x, &y);
    x = x < 1 ? 1 : x > 254 ? 254 : x;
    snprintf(d->v[IPV4], VALUE_SIZE, "169.254.%u.%u", x, y);
    snprintf(d->v[SUBNET], VALUE_SIZE, "255.255.0.0");
    d->v[GATEWAY][0] = 0;
    snprintf(d->v[SOURCE], VALUE_SIZE, "3");
    update_network(d);
    RETURN(Success);
}

int SDI_buildBlindIPPrintPath(const char *ipAddress, const char *guid, const char *macAddress, int portNumber,
    const char *portName, const char *hostName, const char *ipv4DomainName, const char *ipv6DomainName,
    const char *ipv6AddressList)
{
    char name[VALUE_SIZE];
    enum Match match = text(ipAddress)[0] ? BY_IP : text(hostName)[0] ? BY_HOSTNAME : text(macAddress)[0] ? BY_MAC : BY_GUID;
    const char *what = match == BY_IP ? ipAddress : match == BY_HOSTNAME ? hostName : match == BY_MAC ? macAddress : text(guid);
    int index = -1;
    if (!what[0])
        RETURN(SyntaxError);
    pthread_mutex_lock(&lock);
    for (int i = 0; i < network.n && index < 0; i++)
        if (answers(&network.d[i], match, what, 0))
            index = add_found(&network.d[i]);
    pthread_mutex_unlock(&lock);
    if (index < 0)
        RETURN(NoPrintPathFound);
    Device *d = &found.d[index];
    if (portNumber)
        snprintf(d->v[PORT], VALUE_SIZE, "%d", portNumber);
    keep(d->v[IPV4DOMAIN], ipv4DomainName);
    keep(d->v[IPV6DOMAIN], ipv6DomainName);
    keep(d->v[IPV6], ipv6AddressList);
    if (text(portName)[0])
        snprintf(name, VALUE_SIZE, "%s", portName);
    else
        recommended(d, name);
    RETURN(make_port(name));
}
