/*
 * Builds the start's container, then builds a second container from the same assembly module only
 * to list its registrations, and checks that God resolves each listed service type.
 */
using System.Linq;
using Autofac;
using Autofac.Core;
using Core.DI;
using UnityEngine;
using Xunit;

namespace Tests
{
	[Collection("Game")]
	public class ContainerTests
	{
		/// <summary>
		/// The start's container (God.Create) gives an instance of every service that
		/// RegisterAssemblyModule registers.
		/// </summary>
		[Fact]
		public void StartContainerResolvesEveryRegistration()
		{
			EngineHost.Reset();
			God.Create();

			var l_builder = new ContainerBuilder();
			RegisterAssemblyModule.Load(l_builder);
			using (var l_registrations = l_builder.Build())
			{
				// OfType keeps only services identified by type, and Distinct checks a type once
				// even when several components expose it.
				var l_services = l_registrations.ComponentRegistry.Registrations
					.SelectMany(r => r.Services)
					.OfType<TypedService>()
					.Select(s => s.ServiceType)
					.Distinct()
					.ToList();
				Assert.NotEmpty(l_services);

				var l_prayFor = typeof(God).GetMethod(nameof(God.PrayFor));
				foreach (var l_service in l_services)
				{
					Assert.NotNull(l_prayFor.MakeGenericMethod(l_service).Invoke(null, null));
				}
			}
		}
	}
}
