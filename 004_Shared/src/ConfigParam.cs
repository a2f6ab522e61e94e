/// <summary>
/// Keys for logging settings: Unity and syslog switches, plus the syslog IP and port.
/// </summary>
public enum ConfigParam
{
	LOG_UNITY_ENABLE,
	LOG_SYSLOG_ENABLE,
	LOG_SYSLOG_IP,
	LOG_SYSLOG_PORT,
};
