using Autofac;

namespace Core.DI
{
	public static partial class God
	{
		static partial void LoadRegisterAssemblyModule(ContainerBuilder builder)
		{
			RegisterAssemblyModule.Load(builder);
		}
	}
}
