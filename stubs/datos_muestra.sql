-- Sample rows standing in for what Seven's management and hotel databases hold: the company, a
-- user (selraro / selraro) with the permissions of this application's screens on one data set,
-- the menu options that lead to those screens, contracts, board types, currencies and languages.
INSERT INTO entidad (nombre) VALUES ('Hotel Seven de Muestra');
INSERT INTO usuarios (usuario, pass, nombre) VALUES ('selraro', encode(sha256(convert_to('selraro', 'UTF8')), 'hex'), 'Usuario Selraro');
INSERT INTO permisos (permiso, descripcion) VALUES (1002001, 'Configuración General'), (1002002, 'Zona de Depuración'), (1005001, 'Bitácora de Reservas');
INSERT INTO permisos_usuario (id_usuario, permiso) VALUES (1, 1002001), (1, 1002002), (1, 1005001);
INSERT INTO juegos_datos (descripcion) VALUES ('Seven');
INSERT INTO datos (id_juego, descripcion, seven_ipm_db, db_user_ipm, db_pass_ipm) VALUES (1, 'Hotel de Muestra', 'seven', 'seven', 'seven');
INSERT INTO usuarios_datos (id_usuario, id_datos) VALUES (1, 1);
INSERT INTO monedas (cod_mone, desc_mone, tasa) VALUES ('NIO', 'Córdoba', 1), ('USD', 'Dólar estadounidense', 36.62);
INSERT INTO idiomas (codigo, descripcion) VALUES ('ES', 'Español'), ('EN', 'English'), ('FR', 'Français');

INSERT INTO hotel (fecha_hotelera) VALUES (current_date);
INSERT INTO operadores (id_oper, nombre) VALUES (1, 'Usuario Selraro');
INSERT INTO opciones (id_opcion, padre, icono, direccion, orden) VALUES
    (1000, 0, 'gear.png', '#', 1), (1001, 1000, 'gear.png', 'ConfiguracionGeneral.aspx', 1), (1002, 1000, 'bug.png', 'DebugZone.aspx', 2),
    (2000, 0, 'book.png', '#', 2), (2001, 2000, 'book.png', 'BitacoraReservas.aspx', 1),
    (3000, 0, 'information.png', '#', 3), (3001, 3000, 'information.png', 'Acerca.aspx', 1);
INSERT INTO opciones_idiomas (id_opcion, lang_code, descripcion) VALUES
    (1000, 'es-NI', 'Configuración'), (1001, 'es-NI', 'Configuración General'), (1002, 'es-NI', 'Zona de Depuración'),
    (2000, 'es-NI', 'Reservas'), (2001, 'es-NI', 'Bitácora de Reservas'), (3000, 'es-NI', 'Ayuda'), (3001, 'es-NI', 'Acerca de'),
    (1000, 'en-US', 'Settings'), (1001, 'en-US', 'General Settings'), (1002, 'en-US', 'Debug Zone'),
    (2000, 'en-US', 'Reservations'), (2001, 'en-US', 'Reservation Log'), (3000, 'en-US', 'Help'), (3001, 'en-US', 'About');
INSERT INTO usuarios_opciones (id_usuario, id_opcion, orden) VALUES (1, 1001, 1), (1, 1002, 2), (1, 2001, 1), (1, 3001, 1);
INSERT INTO contratos (contrato, desc_cont) VALUES ('SELRARO', 'Selraro Internet'), ('RACK', 'Tarifa Rack');
INSERT INTO regimenes_alojamiento (cod_ralo, desc_ralo) VALUES ('SA', 'Solo Alojamiento'), ('AD', 'Alojamiento y Desayuno'), ('PC', 'Pensión Completa');
