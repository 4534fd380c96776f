/// <summary>
/// Shader model of the device, as SystemInfo.graphicsShaderLevel reports it.
/// </summary>
public enum ShaderModel
{
	ShaderModel2 = 20,
	ShaderModel3 = 30,
	ShaderModel4 = 40,
	ShaderModel5 = 50
}
