// The main menu: one UICommand per navigation target. A command is shown to the users whose
// roles (the service codes of their features) include one of its Roles; AUTH is every user who
// is logged in.
function createCommand(key, title, icon, roles) {
    var command = new Model.UICommand();
    command.Key = key;
    command.Title = title;
    command.Icon = icon;
    command.HomePageIcon = icon;
    command.Roles = roles;
    onUICommandExecute(command, function (sender, args) {
        navigateTo(key);
    });
    return command;
}

function getMainViewCommands(localizza, vehicleList, report, engineLock, service, parkingProtection, privacy, home, logout, credits) {
    var commands = new (System.Collections.Generic.List(Model.UICommand))();
    commands.Add(createCommand('HOMEPAGE', home, 'ic_home.png', ['AUTH']));
    commands.Add(createCommand('FLEETMANAGEMENT', localizza, 'ic_map.png', ['MAP']));
    commands.Add(createCommand('VEHICLESLISTTRACKING', vehicleList, 'ic_vehicle_list.png', ['VEHICLES']));
    commands.Add(createCommand('VEHICLESLISTREPORT', report, 'ic_report.png', ['REPORT']));
    commands.Add(createCommand('VEHICLESLISTENGINELOCK', engineLock, 'ic_engine_lock.png', ['ENGINELOCK']));
    commands.Add(createCommand('VEHICLESLISTSERVICE', service, 'ic_service.png', ['SERVICE']));
    commands.Add(createCommand('PARKING_PROTECTION', parkingProtection, 'ic_parking.png', ['PARKING']));
    commands.Add(createCommand('PRIVACY', privacy, 'ic_privacy.png', ['PRIVACY']));
    commands.Add(createCommand('CREDITSPAGE', credits, 'ic_credits.png', ['AUTH']));
    commands.Add(createCommand('LOGOUT', logout, 'ic_logout.png', ['AUTH']));
    return commands;
}
