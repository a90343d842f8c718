// The device platform the client reports to the server.
public enum DeviceOS
{
	iOS,
	Android
}
