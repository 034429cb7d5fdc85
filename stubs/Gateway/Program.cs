// Stand-in for the WhatsApp HTTP gateway: see GatewayApp.
Gateway.GatewayApp.Build(args).Run();
