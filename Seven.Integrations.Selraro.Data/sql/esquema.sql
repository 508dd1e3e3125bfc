-- Tables read and written by Seven.Integrations.Selraro.Data (PostgreSQL).

-- Seven's management database (Data.Seguridad, Data.External, Globals.LogGenie).
CREATE TABLE entidad (id_enti serial PRIMARY KEY, nombre varchar(100) NOT NULL);
CREATE TABLE configuracion (id_conf serial PRIMARY KEY, impuesto_ventas real NOT NULL DEFAULT 0, captcha boolean NOT NULL DEFAULT true);
CREATE TABLE usuarios (id_usuario serial PRIMARY KEY, usuario varchar(50) NOT NULL UNIQUE, pass char(64) NOT NULL,
    nombre varchar(100) NOT NULL, activo boolean NOT NULL DEFAULT true);
CREATE TABLE permisos (permiso integer PRIMARY KEY, descripcion varchar(100) NOT NULL);
CREATE TABLE permisos_usuario (id_usuario integer NOT NULL REFERENCES usuarios, permiso integer NOT NULL REFERENCES permisos,
    PRIMARY KEY (id_usuario, permiso));
CREATE TABLE juegos_datos (id_juego serial PRIMARY KEY, descripcion varchar(100) NOT NULL);
CREATE TABLE datos (id_datos serial PRIMARY KEY, id_juego integer NOT NULL REFERENCES juegos_datos, descripcion varchar(100) NOT NULL,
    seven_ipm_db varchar(50) NOT NULL, seven_acc_db varchar(50) NOT NULL DEFAULT '', db_user_ipm varchar(50) NOT NULL,
    db_pass_ipm varchar(50) NOT NULL, db_user_acc varchar(50) NOT NULL DEFAULT '', db_pass_acc varchar(50) NOT NULL DEFAULT '',
    odbc_ipm varchar(50) NOT NULL DEFAULT '', id_datos_acc integer NOT NULL DEFAULT 0);
CREATE TABLE usuarios_datos (id_usuario integer NOT NULL REFERENCES usuarios, id_datos integer NOT NULL REFERENCES datos,
    PRIMARY KEY (id_usuario, id_datos));
CREATE TABLE terminales (terminal varchar(50) NOT NULL, ip varchar(45) NOT NULL, PRIMARY KEY (terminal, ip));
CREATE TABLE log_actividad (id_log serial PRIMARY KEY, marca timestamp NOT NULL DEFAULT now(), id_usuario integer REFERENCES usuarios,
    permiso integer NOT NULL REFERENCES permisos, observaciones text);
CREATE TABLE log_errores (id_error serial PRIMARY KEY, event_id integer, priority integer, severity varchar(20), title text,
    timestamp timestamp, machine_name varchar(100), app_domain_name varchar(100), process_id varchar(50), process_name text,
    thread_name varchar(100), message text);
CREATE TABLE monedas (id_mone serial PRIMARY KEY, cod_mone varchar(3) NOT NULL, desc_mone varchar(50) NOT NULL, tasa real NOT NULL DEFAULT 1);
CREATE TABLE idiomas (id_idio serial PRIMARY KEY, codigo varchar(5) NOT NULL, descripcion varchar(50) NOT NULL);

-- The data set's (hotel) database (Data.Access with an Identidad, operators of Data.External).
CREATE TABLE hotel (fecha_hotelera date NOT NULL);
CREATE TABLE operadores (id_oper integer PRIMARY KEY, nombre varchar(100) NOT NULL, activo boolean NOT NULL DEFAULT true);
CREATE TABLE opciones (id_opcion integer PRIMARY KEY, padre integer NOT NULL DEFAULT 0, icono varchar(50) NOT NULL DEFAULT '',
    direccion varchar(200) NOT NULL DEFAULT '#', orden integer NOT NULL DEFAULT 0);
CREATE TABLE opciones_idiomas (id_opcion integer NOT NULL REFERENCES opciones, lang_code varchar(10) NOT NULL,
    descripcion varchar(100) NOT NULL, PRIMARY KEY (id_opcion, lang_code));
CREATE TABLE usuarios_opciones (id_usuario integer NOT NULL, id_opcion integer NOT NULL REFERENCES opciones,
    orden integer NOT NULL DEFAULT 0, PRIMARY KEY (id_usuario, id_opcion));
CREATE TABLE contratos (id_cont serial PRIMARY KEY, contrato char(10) NOT NULL, desc_cont varchar(100) NOT NULL, activo boolean NOT NULL DEFAULT true);
CREATE TABLE regimenes_alojamiento (id_ralo serial PRIMARY KEY, cod_ralo varchar(5) NOT NULL, desc_ralo varchar(100) NOT NULL,
    activo boolean NOT NULL DEFAULT true);
-- Seven's reservations; nro_reserva is the number Seven gives a reservation.
CREATE TABLE reservas (nro_reserva serial PRIMARY KEY, id_cont integer NOT NULL, id_ralo integer NOT NULL, llegada date, salida date,
    nombre varchar(100), apellidos varchar(100), telefono varchar(50), email varchar(100), pais varchar(50),
    habitaciones integer NOT NULL DEFAULT 0, adultos integer NOT NULL DEFAULT 0, ninos integer NOT NULL DEFAULT 0,
    importe numeric(12, 2), moneda varchar(3), observaciones text, referencia varchar(50));

-- The integration's own tables.
CREATE TABLE configuracion_general (id_wcon integer PRIMARY KEY, id_cont integer NOT NULL DEFAULT 0, id_ralo integer NOT NULL DEFAULT 0);
CREATE TABLE selraro_json (id_json serial PRIMARY KEY, fecha timestamp NOT NULL DEFAULT now(), ip varchar(45), datos text,
    eliminado boolean NOT NULL DEFAULT false);
CREATE TABLE selraro_reservas (id_rese serial PRIMARY KEY, id_json integer NOT NULL REFERENCES selraro_json,
    reservation_id varchar(50), status varchar(20), creation_date varchar(30), checkin_date varchar(30), checkout_date varchar(30),
    first_name varchar(100), last_name varchar(100), phone_number varchar(50), email varchar(100), country varchar(50),
    currency varchar(3), comments text, amount numeric(12, 2), habitaciones integer NOT NULL DEFAULT 0,
    adultos integer NOT NULL DEFAULT 0, ninos integer NOT NULL DEFAULT 0, nro_reserva integer);
CREATE TABLE bitacora_reservas (id_logr serial PRIMARY KEY, id_json integer NOT NULL DEFAULT 0, id_rese integer NOT NULL DEFAULT 0,
    id_rese_fdk integer NOT NULL DEFAULT 0, nro_reserva integer NOT NULL DEFAULT 0, nivel integer NOT NULL DEFAULT 0,
    fecha timestamp NOT NULL DEFAULT now(), descripcion text, error boolean NOT NULL DEFAULT false, ip varchar(45));

INSERT INTO configuracion (impuesto_ventas, captcha) VALUES (0, true);
INSERT INTO configuracion_general (id_wcon) VALUES (1);
