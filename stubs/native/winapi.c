/* Stand-in for the Windows IP Helper (iphlpapi.dll) and kernel32.dll functions that wt1c's
 * iphelper.cs and engine's Sound.cs / Interop.cs import: GetAdaptersInfo, GetNetworkParams,
 * SendARP, GetRTTAndHopCount, AddIPAddress, DeleteIPAddress, RtlMoveMemory, GetLastError, Beep,
 * GetVolumeInformationA. Mono reaches it through the dllmap entries in wt1c.dll.config and
 * engine.dll.config. It answers from this machine (getifaddrs, rtnetlink, /proc/net/arp,
 * /proc/net/route, /etc/resolv.conf, statfs) and sends no packet: ARP answers come from the
 * neighbour table, hop counts from the routing table (round-trip times are not measured: 0).
 * AddIPAddress/DeleteIPAddress add and delete addresses for real (rtnetlink); the NTE context
 * of an address is its IPv4 address. Structs are laid out as Mono marshals the C# ones.
 * Built by wt1c/wt1c.csproj with gcc into bin/libwinapi.so. */
#define _GNU_SOURCE
#include <arpa/inet.h>
#include <errno.h>
#include <linux/ethtool.h>
#include <linux/kd.h>
#include <linux/netlink.h>
#include <linux/rtnetlink.h>
#include <linux/sockios.h>
#include <net/if.h>
#include <net/if_arp.h>
#include <net/route.h>
#include <dirent.h>
#include <ifaddrs.h>
#include <linux/if_packet.h>
#include <linux/wireless.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/ioctl.h>
#include <sys/mman.h>
#include <sys/socket.h>
#include <sys/stat.h>
#include <sys/statfs.h>
#include <sys/statvfs.h>
#include <sys/sysmacros.h>
#include <time.h>
#include <unistd.h>

#define API __attribute__((visibility("default")))
#define ERROR_PATH_NOT_FOUND 3
#define ERROR_ACCESS_DENIED 5
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_GEN_FAILURE 31
#define ERROR_NOT_SUPPORTED 50
#define ERROR_BAD_NET_NAME 67
#define ERROR_INVALID_PARAMETER 87
#define ERROR_BUFFER_OVERFLOW 111
#define ERROR_NO_DATA 232
#define ERROR_NETWORK_UNREACHABLE 1231
#define ERROR_OBJECT_ALREADY_EXISTS 5010

typedef struct IP_ADDR_STRING {
	struct IP_ADDR_STRING *Next;
	char IpAddress[16], IpMask[16];
	int32_t Context;
} IP_ADDR_STRING;

typedef struct IP_ADAPTER_INFO {
	struct IP_ADAPTER_INFO *Next;
	int32_t ComboIndex;
	char AdapterName[260], Description[132];
	int32_t AddressLength;
	uint8_t Address[8];
	int32_t Index;
	uint32_t Type, DhcpEnabled;
	IP_ADDR_STRING *CurrentIpAddress;
	IP_ADDR_STRING IpAddressList, GatewayList, DhcpServer;
	int32_t HaveWins;
	IP_ADDR_STRING PrimaryWinsServer, SecondaryWinsServer;
	int32_t LeaseObtained, LeaseExpires;
} IP_ADAPTER_INFO;

typedef struct {
	char HostName[132], DomainName[132];
	IP_ADDR_STRING *CurrentDnsServer;
	IP_ADDR_STRING DnsServerList;
	int32_t NodeType;
	char ScopeId[260];
	int32_t EnableRouting, EnableProxy, EnableDns;
} FIXED_INFO;

#if UINTPTR_MAX > 0xffffffffu
_Static_assert(sizeof(IP_ADAPTER_INFO) == 696, "IP_ADAPTER_INFO as Mono marshals it");
_Static_assert(sizeof(IP_ADDR_STRING) == 48, "IP_ADDR_STRING as Mono marshals it");
_Static_assert(sizeof(FIXED_INFO) == 600, "FIXED_INFO as Mono marshals it");
#endif

static __thread uint32_t last_error;

static int fail(uint32_t code) { last_error = code; errno = EINVAL; return (int)code; }

static uint32_t from_errno(int e) {
	switch (e) {
	case EPERM: case EACCES: return ERROR_ACCESS_DENIED;
	case EEXIST: return ERROR_OBJECT_ALREADY_EXISTS;
	case ENODEV: case EINVAL: case EADDRNOTAVAIL: return ERROR_INVALID_PARAMETER;
	case ENOMEM: return ERROR_NOT_ENOUGH_MEMORY;
	default: return ERROR_GEN_FAILURE;
	}
}

/* The lists the callers walk after the call stay here, below 2 GB as in a 32-bit process.
 * The last few blocks are kept in case another thread is still reading one. */
static void *keep(size_t size) {
	static void *blocks[8];
	static size_t sizes[8];
	static unsigned next;
	int flags = MAP_PRIVATE | MAP_ANONYMOUS;
#ifdef MAP_32BIT
	flags |= MAP_32BIT;
#endif
	void *p = mmap((void *)0x10000000, size, PROT_READ | PROT_WRITE, flags, -1, 0);
	if (p == MAP_FAILED) return NULL;
	unsigned slot = __atomic_fetch_add(&next, 1, __ATOMIC_SEQ_CST) % 8;
	void *old = __atomic_exchange_n(&blocks[slot], p, __ATOMIC_SEQ_CST);
	size_t oldsize = __atomic_exchange_n(&sizes[slot], size, __ATOMIC_SEQ_CST);
	if (old) munmap(old, oldsize);
	return p;
}

static void set_addr(IP_ADDR_STRING *s, uint32_t addr, uint32_t mask, int32_t context) {
	inet_ntop(AF_INET, &addr, s->IpAddress, sizeof s->IpAddress);
	inet_ntop(AF_INET, &mask, s->IpMask, sizeof s->IpMask);
	s->Context = context;
}

static uint32_t prefix_mask(int prefix) { return prefix ? htonl(0xffffffffu << (32 - prefix)) : 0; }

/* ---- IPv4 addresses and routes of this machine ---- */

struct addr { int ifindex, prefix, dynamic; uint32_t addr, valid, tstamp; };

static int nl_open(void) { return socket(AF_NETLINK, SOCK_RAW | SOCK_CLOEXEC, NETLINK_ROUTE); }

/* All IPv4 addresses (rtnetlink dump), primary first per interface. Returns the count or -1. */
static int get_addrs(struct addr **out) {
	struct { struct nlmsghdr h; struct ifaddrmsg m; } req = {
		{ sizeof req, RTM_GETADDR, NLM_F_REQUEST | NLM_F_DUMP, 1, 0 }, { AF_INET } };
	int fd = nl_open(), n = 0, cap = 16, done = 0;
	struct addr *a = malloc(cap * sizeof *a);
	char buf[32768];
	if (fd < 0 || !a || send(fd, &req, sizeof req, 0) < 0) goto err;
	while (!done) {
		int len = recv(fd, buf, sizeof buf, 0);
		if (len <= 0) goto err;
		for (struct nlmsghdr *h = (void *)buf; NLMSG_OK(h, len); h = NLMSG_NEXT(h, len)) {
			if (h->nlmsg_type == NLMSG_DONE) { done = 1; break; }
			if (h->nlmsg_type == NLMSG_ERROR) goto err;
			if (h->nlmsg_type != RTM_NEWADDR) continue;
			struct ifaddrmsg *m = NLMSG_DATA(h);
			struct addr x = { (int)m->ifa_index, m->ifa_prefixlen, 0, 0, 0xffffffffu, 0 };
			uint32_t flags = m->ifa_flags, have = 0;
			int rlen = IFA_PAYLOAD(h);
			for (struct rtattr *r = IFA_RTA(m); RTA_OK(r, rlen); r = RTA_NEXT(r, rlen)) {
				if (r->rta_type == IFA_LOCAL) { memcpy(&x.addr, RTA_DATA(r), 4); have = 1; }
				else if (r->rta_type == IFA_ADDRESS && !have) memcpy(&x.addr, RTA_DATA(r), 4);
				else if (r->rta_type == IFA_FLAGS) memcpy(&flags, RTA_DATA(r), 4);
				else if (r->rta_type == IFA_CACHEINFO) {
					struct ifa_cacheinfo *ci = RTA_DATA(r);
					x.valid = ci->ifa_valid;
					x.tstamp = ci->tstamp;
				}
			}
			x.dynamic = !(flags & IFA_F_PERMANENT);
			if (n == cap && !(a = realloc(a, (cap *= 2) * sizeof *a))) goto err;
			a[n++] = x;
		}
	}
	close(fd);
	*out = a;
	return n;
err:
	if (fd >= 0) close(fd);
	free(a);
	return -1;
}

/* Adds (RTM_NEWADDR) or deletes (RTM_DELADDR) an address; returns 0 or an errno. */
static int change_addr(int type, int ifindex, uint32_t addr, int prefix) {
	struct { struct nlmsghdr h; struct ifaddrmsg m; char attrs[64]; } req;
	memset(&req, 0, sizeof req);
	req.h.nlmsg_len = NLMSG_LENGTH(sizeof req.m);
	req.h.nlmsg_type = type;
	req.h.nlmsg_flags = NLM_F_REQUEST | NLM_F_ACK | (type == RTM_NEWADDR ? NLM_F_CREATE | NLM_F_EXCL : 0);
	req.h.nlmsg_seq = 1;
	req.m.ifa_family = AF_INET;
	req.m.ifa_prefixlen = prefix;
	req.m.ifa_index = ifindex;
	uint32_t values[3] = { addr, addr, addr | ~prefix_mask(prefix) };
	unsigned short types[3] = { IFA_LOCAL, IFA_ADDRESS, IFA_BROADCAST };
	for (int i = 0; i < (type == RTM_NEWADDR && prefix < 31 ? 3 : 1); i++) {
		struct rtattr *r = (void *)((char *)&req + NLMSG_ALIGN(req.h.nlmsg_len));
		r->rta_type = types[i];
		r->rta_len = RTA_LENGTH(4);
		memcpy(RTA_DATA(r), &values[i], 4);
		req.h.nlmsg_len = NLMSG_ALIGN(req.h.nlmsg_len) + RTA_ALIGN(r->rta_len);
	}
	char buf[1024];
	int fd = nl_open(), e = EIO, len;
	if (fd < 0) return errno;
	if (send(fd, &req, req.h.nlmsg_len, 0) >= 0 && (len = recv(fd, buf, sizeof buf, 0)) > 0) {
		struct nlmsghdr *h = (void *)buf;
		if (NLMSG_OK(h, len) && h->nlmsg_type == NLMSG_ERROR)
			e = -((struct nlmsgerr *)NLMSG_DATA(h))->error;
	} else e = errno;
	close(fd);
	return e;
}

struct gateway { char ifname[IFNAMSIZ]; uint32_t gw, mask; };

/* Default routes from /proc/net/route. */
static int get_gateways(struct gateway *g, int max) {
	FILE *f = fopen("/proc/net/route", "r");
	char line[256];
	int n = 0;
	if (!f) return 0;
	while (fgets(line, sizeof line, f) && n < max) {
		unsigned dest, gw, flags, mask;
		if (sscanf(line, "%15s %x %x %x %*d %*d %*d %x", g[n].ifname, &dest, &gw, &flags, &mask) == 5
		    && dest == 0 && (flags & RTF_UP) && (flags & RTF_GATEWAY)) {
			g[n].gw = gw;
			g[n].mask = mask;
			n++;
		}
	}
	fclose(f);
	return n;
}

/* ---- GetAdaptersInfo ---- */

static uint32_t if_type(int sock, const char *name, int arphrd) {
	struct ifreq ifr;
	switch (arphrd) {
	case ARPHRD_ETHER:
		memset(&ifr, 0, sizeof ifr);
		strncpy(ifr.ifr_name, name, IFNAMSIZ - 1);
		return ioctl(sock, SIOCGIWNAME, &ifr) == 0 ? 71 : 6;
	case ARPHRD_IEEE80211: case ARPHRD_IEEE80211_PRISM: case ARPHRD_IEEE80211_RADIOTAP: return 71;
	case ARPHRD_IEEE802_TR: return 9;
	case ARPHRD_FDDI: return 15;
	case ARPHRD_PPP: return 23;
	case ARPHRD_LOOPBACK: return 24;
	case ARPHRD_SLIP: return 28;
	default: return 1;
	}
}

static int read_int(const char *path) {
	int v = 0;
	FILE *f = fopen(path, "r");
	if (f) { if (fscanf(f, "%d", &v) != 1) v = 0; fclose(f); }
	return v;
}

/* Fills one adapter's own fields from its link-layer entry of getifaddrs. */
static void describe(int sock, struct ifaddrs *ifa, IP_ADAPTER_INFO *a) {
	struct sockaddr_ll *ll = (struct sockaddr_ll *)ifa->ifa_addr;
	struct ifreq ifr;
	struct ethtool_drvinfo drv;
	a->Index = a->ComboIndex = ll->sll_ifindex;
	a->AddressLength = ll->sll_halen > 8 ? 8 : ll->sll_halen;
	memcpy(a->Address, ll->sll_addr, a->AddressLength);
	a->Type = if_type(sock, ifa->ifa_name, ll->sll_hatype);
	snprintf(a->AdapterName, sizeof a->AdapterName, "%s", ifa->ifa_name);
	memset(&ifr, 0, sizeof ifr);
	memset(&drv, 0, sizeof drv);
	strncpy(ifr.ifr_name, ifa->ifa_name, IFNAMSIZ - 1);
	drv.cmd = ETHTOOL_GDRVINFO;
	ifr.ifr_data = (void *)&drv;
	if (ioctl(sock, SIOCETHTOOL, &ifr) == 0 && drv.driver[0])
		snprintf(a->Description, sizeof a->Description, "%s (%s)", ifa->ifa_name, drv.driver);
	else
		snprintf(a->Description, sizeof a->Description, "%s", ifa->ifa_name);
}

API int GetAdaptersInfo(IP_ADAPTER_INFO *buffer, int32_t *size) {
	struct ifaddrs *ifs = NULL;
	struct addr *addrs = NULL;
	struct gateway gws[32];
	int sock = socket(AF_INET, SOCK_DGRAM | SOCK_CLOEXEC, 0);
	int naddr = get_addrs(&addrs), ngw = get_gateways(gws, 32), n = 0, extra = 0, rc = 0;
	if (getifaddrs(&ifs) < 0 || sock < 0 || naddr < 0 || !size) { rc = fail(ERROR_GEN_FAILURE); goto out; }
	int count = 0;
	for (struct ifaddrs *i = ifs; i; i = i->ifa_next) count++;
	IP_ADAPTER_INFO *info = calloc(count + 1, sizeof *info);
	if (!info) { rc = fail(ERROR_NOT_ENOUGH_MEMORY); goto out; }
	/* each adapter but loopback (its link-layer entry), and how many list entries beyond
	 * the first it needs */
	for (struct ifaddrs *i = ifs; i; i = i->ifa_next) {
		if (!i->ifa_addr || i->ifa_addr->sa_family != AF_PACKET || (i->ifa_flags & IFF_LOOPBACK)) continue;
		describe(sock, i, &info[n]);
		int na = 0, ng = 0;
		for (int k = 0; k < naddr; k++) na += addrs[k].ifindex == info[n].Index;
		for (int k = 0; k < ngw; k++) ng += strcmp(gws[k].ifname, i->ifa_name) == 0;
		extra += (na > 1 ? na - 1 : 0) + (ng > 1 ? ng - 1 : 0);
		n++;
	}
	if (n == 0) { free(info); rc = fail(ERROR_NO_DATA); goto out; }
	if (!buffer || *size < (int32_t)(n * sizeof *info)) {
		*size = n * sizeof *info;
		free(info);
		rc = fail(ERROR_BUFFER_OVERFLOW);
		goto out;
	}
	IP_ADAPTER_INFO *list = keep(n * sizeof *info + extra * sizeof(IP_ADDR_STRING));
	if (!list) { free(info); rc = fail(ERROR_NOT_ENOUGH_MEMORY); goto out; }
	IP_ADDR_STRING *more = (IP_ADDR_STRING *)(list + n);
	struct timespec now;
	clock_gettime(CLOCK_MONOTONIC, &now);
	for (int j = 0; j < n; j++) {
		IP_ADAPTER_INFO *a = &list[j];
		*a = info[j];
		a->Next = j + 1 < n ? &list[j + 1] : NULL;
		IP_ADDR_STRING *s = NULL;
		for (int k = 0; k < naddr; k++) if (addrs[k].ifindex == a->Index) {
			struct addr *x = &addrs[k];
			s = s ? (s->Next = more++) : &a->IpAddressList;
			set_addr(s, x->addr, prefix_mask(x->prefix), (int32_t)x->addr);
			if (x->dynamic && !a->DhcpEnabled) {
				/* a lease: the kernel keeps when the address was last set and how long it stays */
				a->DhcpEnabled = 1;
				a->LeaseObtained = time(NULL) - (now.tv_sec - x->tstamp / 100);
				a->LeaseExpires = x->valid == 0xffffffffu ? 0 : time(NULL) + x->valid;
			}
		}
		s = NULL;
		for (int k = 0; k < ngw; k++) if (strcmp(gws[k].ifname, a->AdapterName) == 0) {
			s = s ? (s->Next = more++) : &a->GatewayList;
			set_addr(s, gws[k].gw, gws[k].mask, 0);
		}
		/* empty lists read 0.0.0.0; the kernel does not know a lease's DHCP server */
		IP_ADDR_STRING *lists[5] = { &a->IpAddressList, &a->GatewayList, &a->DhcpServer,
			&a->PrimaryWinsServer, &a->SecondaryWinsServer };
		for (int k = 0; k < 5; k++) if (!lists[k]->IpAddress[0]) set_addr(lists[k], 0, 0, 0);
	}
	memcpy(buffer, list, n * sizeof *info);
	*size = n * sizeof *info;
	free(info);
out:
	if (ifs) freeifaddrs(ifs);
	if (sock >= 0) close(sock);
	free(addrs);
	return rc;
}

/* ---- GetNetworkParams ---- */

API int GetNetworkParams(FIXED_INFO *buffer, int32_t *size) {
	if (!size) return fail(ERROR_INVALID_PARAMETER);
	if (!buffer || *size < (int32_t)sizeof *buffer) { *size = sizeof *buffer; return fail(ERROR_BUFFER_OVERFLOW); }
	uint32_t dns[16];
	int ndns = 0;
	char line[512], word[256], arg[256], host[256] = "";
	FIXED_INFO fi;
	memset(&fi, 0, sizeof fi);
	gethostname(host, sizeof host - 1);
	char *dot = strchr(host, '.');
	if (dot) { *dot = 0; snprintf(fi.DomainName, sizeof fi.DomainName, "%s", dot + 1); }
	snprintf(fi.HostName, sizeof fi.HostName, "%s", host);
	FILE *f = fopen("/etc/resolv.conf", "r");
	while (f && fgets(line, sizeof line, f)) {
		if (sscanf(line, "%255s %255s", word, arg) != 2) continue;
		if (!strcmp(word, "nameserver") && ndns < 16 && inet_pton(AF_INET, arg, &dns[ndns]) == 1) ndns++;
		else if ((!strcmp(word, "domain") || !strcmp(word, "search")) && !fi.DomainName[0])
			snprintf(fi.DomainName, sizeof fi.DomainName, "%s", arg);
	}
	if (f) fclose(f);
	IP_ADDR_STRING *more = ndns > 1 ? keep((ndns - 1) * sizeof *more) : NULL;
	if (ndns > 1 && !more) return fail(ERROR_NOT_ENOUGH_MEMORY);
	set_addr(&fi.DnsServerList, ndns ? dns[0] : 0, 0, 0);
	for (int k = 1; k < ndns; k++) {
		(k == 1 ? &fi.DnsServerList : &more[k - 2])->Next = &more[k - 1];
		set_addr(&more[k - 1], dns[k], 0, 0);
	}
	fi.NodeType = 1; /* no WINS server: broadcast node */
	fi.EnableRouting = read_int("/proc/sys/net/ipv4/ip_forward");
	*buffer = fi;
	*size = sizeof fi;
	return 0;
}

/* ---- SendARP, GetRTTAndHopCount: no packet is sent ---- */

/* The hardware address of one of this machine's own IPv4 addresses. */
static int own_mac(uint32_t ip, uint8_t mac[6]) {
	struct addr *addrs = NULL;
	int n = get_addrs(&addrs), found = 0;
	for (int k = 0; k < n && !found; k++) if (addrs[k].addr == ip) {
		struct ifreq ifr;
		int sock = socket(AF_INET, SOCK_DGRAM | SOCK_CLOEXEC, 0);
		memset(&ifr, 0, sizeof ifr);
		if (sock >= 0 && if_indextoname(addrs[k].ifindex, ifr.ifr_name) && ioctl(sock, SIOCGIFHWADDR, &ifr) == 0) {
			memcpy(mac, ifr.ifr_hwaddr.sa_data, 6);
			found = 1;
		}
		if (sock >= 0) close(sock);
	}
	free(addrs);
	return found;
}

API int SendARP(uint32_t dest, uint32_t src, uint32_t *mac, int32_t *maclen) {
	uint8_t hw[6];
	int found = 0;
	if (!mac || !maclen || *maclen < 6) return fail(ERROR_INVALID_PARAMETER);
	FILE *f = fopen("/proc/net/arp", "r");
	char line[256], ip[64];
	unsigned flags, b[6];
	while (f && !found && fgets(line, sizeof line, f)) {
		uint32_t a;
		if (sscanf(line, "%63s %*x %x %x:%x:%x:%x:%x:%x", ip, &flags, &b[0], &b[1], &b[2], &b[3], &b[4], &b[5]) == 8
		    && inet_pton(AF_INET, ip, &a) == 1 && a == dest && (flags & ATF_COM)) {
			for (int k = 0; k < 6; k++) hw[k] = b[k];
			found = 1;
		}
	}
	if (f) fclose(f);
	if (!found) found = own_mac(dest, hw);
	if (!found) return fail(ERROR_BAD_NET_NAME);
	memcpy(mac, hw, 6);
	*maclen = 6;
	return 0;
}

/* Hop count from the routing table: this machine and on-link addresses are one hop away;
 * beyond a gateway the count cannot be known without sending, so the call fails. */
API int GetRTTAndHopCount(uint32_t dest, int32_t *hops, int32_t maxhops, int32_t *rtt) {
	uint8_t hw[6];
	int best = -1, gateway = 0;
	if ((ntohl(dest) >> 24) == 127 || own_mac(dest, hw)) best = 32;
	FILE *f = fopen("/proc/net/route", "r");
	char line[256];
	while (best < 32 && f && fgets(line, sizeof line, f)) {
		unsigned d, gw, flags, mask;
		if (sscanf(line, "%*s %x %x %x %*d %*d %*d %x", &d, &gw, &flags, &mask) == 4
		    && (flags & RTF_UP) && (dest & mask) == d && __builtin_popcount(mask) > best) {
			best = __builtin_popcount(mask);
			gateway = (flags & RTF_GATEWAY) != 0;
		}
	}
	if (f) fclose(f);
	if (best < 0) { fail(ERROR_NETWORK_UNREACHABLE); return 0; }
	if (gateway || maxhops < 1) { fail(ERROR_NOT_SUPPORTED); return 0; }
	*hops = 1;
	*rtt = 0;
	return 1;
}

/* ---- AddIPAddress, DeleteIPAddress ---- */

API int AddIPAddress(uint32_t addr, uint32_t mask, int32_t ifindex, uint64_t *context, uint64_t *instance) {
	uint32_t m = ntohl(mask);
	int prefix = __builtin_popcount(m);
	if (m != (prefix ? 0xffffffffu << (32 - prefix) : 0) || addr == 0 || !context || !instance)
		return fail(ERROR_INVALID_PARAMETER);
	int e = change_addr(RTM_NEWADDR, ifindex, addr, prefix);
	if (e) return fail(from_errno(e));
	*context = addr;
	*instance = (uint32_t)ifindex;
	return 0;
}

API int DeleteIPAddress(uint32_t context) {
	struct addr *addrs = NULL;
	int n = get_addrs(&addrs), e = -1;
	for (int k = 0; k < n && e < 0; k++)
		if (addrs[k].addr == context) e = change_addr(RTM_DELADDR, addrs[k].ifindex, context, addrs[k].prefix);
	free(addrs);
	if (e < 0) return fail(ERROR_INVALID_PARAMETER);
	return e ? fail(from_errno(e)) : 0;
}

/* ---- kernel32 ---- */

API void RtlMoveMemory(void *dest, const void *src, int32_t length) {
	if (length > 0) memmove(dest, src, length);
}

API int64_t GetLastError(void) { return last_error; }

/* The PC speaker (KIOCSOUND on the console) when there is one, else the terminal bell;
 * returns when the tone would end, as Windows does. */
API int Beep(uint32_t frequency, uint32_t duration) {
	int fd = open("/dev/tty0", O_WRONLY | O_CLOEXEC | O_NOCTTY), sounded = 0;
	if (fd < 0) fd = open("/dev/console", O_WRONLY | O_CLOEXEC | O_NOCTTY);
	if (fd >= 0 && frequency >= 37 && ioctl(fd, KIOCSOUND, (int)(1193180 / frequency)) == 0) sounded = 1;
	if (!sounded) {
		int tty = open("/dev/tty", O_WRONLY | O_CLOEXEC | O_NOCTTY);
		if (tty >= 0) { sounded = write(tty, "\a", 1) == 1; close(tty); }
	}
	usleep(duration * 1000);
	if (fd >= 0) { if (sounded) ioctl(fd, KIOCSOUND, 0); close(fd); }
	if (!sounded) { fail(ERROR_NOT_SUPPORTED); return 0; }
	return 1;
}

/* The volume holding the root path ("C:\" reads as "/"): serial from statfs' f_fsid, label
 * from /dev/disk/by-label, file system name from /proc/self/mountinfo. */
API int GetVolumeInformationA(const char *root, char *label, int32_t labelsize, uint32_t *serial,
		uint32_t *maxcomponent, uint32_t *fsflags, char *fsname, int32_t fsnamesize) {
	char path[4096];
	struct statfs sf;
	struct stat st;
	if (!root) root = "/";
	if (((root[0] | 0x20) >= 'a' && (root[0] | 0x20) <= 'z') && root[1] == ':') root += 2;
	snprintf(path, sizeof path, "%s", *root ? root : "/");
	for (char *p = path; *p; p++) if (*p == '\\') *p = '/';
	if (statfs(path, &sf) < 0 || stat(path, &st) < 0) { int e = errno; fail(ERROR_PATH_NOT_FOUND); errno = e; return 0; }
	if (serial) {
		unsigned v[2];
		memcpy(v, &sf.f_fsid, sizeof v);
		*serial = v[0] ^ v[1];
	}
	if (maxcomponent) *maxcomponent = sf.f_namelen;
	if (fsflags) *fsflags = 1 | 2 | ((sf.f_flags & ST_RDONLY) ? 0x80000 : 0);
	if (label && labelsize > 0) {
		label[0] = 0;
		DIR *d = opendir("/dev/disk/by-label");
		struct dirent *e;
		struct stat dev;
		char link[512];
		while (d && (e = readdir(d))) {
			snprintf(link, sizeof link, "/dev/disk/by-label/%s", e->d_name);
			if (e->d_name[0] != '.' && stat(link, &dev) == 0 && dev.st_rdev == st.st_dev) {
				snprintf(label, labelsize, "%s", e->d_name);
				break;
			}
		}
		if (d) closedir(d);
	}
	if (fsname && fsnamesize > 0) {
		fsname[0] = 0;
		FILE *f = fopen("/proc/self/mountinfo", "r");
		char line[4096], type[64];
		unsigned major, minor;
		while (f && fgets(line, sizeof line, f)) {
			char *sep = strstr(line, " - ");
			if (sep && sscanf(line, "%*d %*d %u:%u", &major, &minor) == 2 && makedev(major, minor) == st.st_dev
			    && sscanf(sep + 3, "%63s", type) == 1) {
				snprintf(fsname, fsnamesize, "%s", type);
				break;
			}
		}
		if (f) fclose(f);
	}
	return 1;
}
