using ProtoBuf;

/// <summary>
/// One recorded replay command.
/// </summary>
[ProtoContract]
public class ReplayCommandMessage {
	[ProtoMember(1)]
	public int commandId;
	[ProtoMember(2)]
	public int fixedFrameNumber;
	[ProtoMember(3)]
	public byte commandType;
	[ProtoMember(4)]
	public int[] intParameters;
	[ProtoMember(5)]
	public float[] floatParameters;

	public ReplayCommandMessage() {
	}

	public ReplayCommandMessage(int commandId, int fixedFrameNumber, byte commandType, int[] intParameters, float[] floatParameters) {
		this.commandId = commandId;
		this.fixedFrameNumber = fixedFrameNumber;
		this.commandType = commandType;
		this.intParameters = intParameters;
		this.floatParameters = floatParameters;
	}
}
