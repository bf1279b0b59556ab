/*
 * Builds and runs the message web service. It binds configuration into settings objects and
 * refuses to start unless the SMS service type is SMSAero. It then registers the settings, the
 * email and SMS services, the controllers and a CORS policy, and serves requests. The empty
 * partial Program lets tests host it through WebApplicationFactory.
 */
using Bars.Message.Service.EmailServices;
using Bars.Message.Service.EmailServices.Generic;
using Bars.Message.Service.Settings;
using Bars.Message.Service.SmsServices.Generic;
using Bars.Message.Service.SmsServices.SmsAero;

var builder = WebApplication.CreateBuilder(args);

var settings = builder.Configuration.Get<SettingsBase>();
if (settings.SendPolicySettings.ServiceType != SmsServiceType.SMSAero)
{
    Console.Error.WriteLine($"SMS service {settings.SendPolicySettings.ServiceType} is not implemented, use SMSAero");
    return 1;
}

builder.Services.AddSingleton(settings.EmailServiceCredentials);
builder.Services.AddSingleton(settings.SmsServiceCredentials);
builder.Services.AddSingleton(settings.SendPolicySettings);
builder.Services.AddScoped<IEmailService, DefaultEmailService>();
builder.Services.AddSingleton<ISmsServiceImplementation, SmsAero>();
// Singleton, so the per-phone send history held in SmsServiceBase lasts across requests.
builder.Services.AddSingleton<ISmsServiceBase, SmsServiceBase>();
builder.Services.AddControllers();
builder.Services.AddCors(options => options.AddDefaultPolicy(policy =>
    policy.WithOrigins(settings.CorsAllow).AllowAnyHeader().AllowAnyMethod()));

var app = builder.Build();

app.UseCors();
app.MapControllers();

app.Run();
return 0;

public partial class Program { }
