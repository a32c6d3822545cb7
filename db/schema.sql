-- The client's own database (PostgreSQL).

CREATE TABLE appsettings (
    parameterid varchar(6) PRIMARY KEY,
    paramvalue  varchar(500) NOT NULL DEFAULT ''
);

-- One row for every setting that AppSettingsLoader reads; a new install starts unset.
INSERT INTO appsettings (parameterid, paramvalue) VALUES
    ('APP001', '01'),  -- work regime
    ('APP009', '01'),  -- partners source: 02 = Logistic manager 2007
    ('APP010', '01'),  -- exchange rates source
    ('APP011', '01'),  -- customs tariff source
    ('DLMTNT', '5'),
    ('DLMTT1', '15'),
    ('GWADDR', ''),    -- gateway URL
    ('GWCAUT', ''),
    ('GWPSWD', ''),
    ('GWXSLT', ''),
    ('CMP001', ''),    -- company name
    ('CMP002', ''),    -- address
    ('CMP003', ''),    -- TIN
    ('CMP004', ''),    -- post code
    ('CMP005', ''),    -- city
    ('CMP006', ''),    -- country
    ('OU0001', ''),    -- org unit ID
    ('OU0002', ''),    -- org unit name
    ('OU0003', ''),    -- org unit place
    ('LPS001', '');    -- LPS service URL

CREATE TABLE employees (
    employeeid serial PRIMARY KEY,
    username   varchar(50) NOT NULL UNIQUE,
    password   varchar(100) NOT NULL,
    fullname   varchar(100) NOT NULL,
    isadmin    boolean NOT NULL DEFAULT false
);

-- The client seats: the stamp written by the copy that last checked the seat.
CREATE TABLE clientseats (
    clientno varchar(2) PRIMARY KEY,
    stamp    bytea NOT NULL
);

CREATE TABLE referencedata (
    refgroup varchar(20) NOT NULL,
    code     varchar(20) NOT NULL,
    name     varchar(200) NOT NULL,
    PRIMARY KEY (refgroup, code)
);

CREATE TABLE orgunits (
    ouid  varchar(3) PRIMARY KEY,
    name  varchar(100) NOT NULL,
    place varchar(100) NOT NULL DEFAULT ''
);

-- The org units (allowedouid) that an org unit (ouid) may work for.
CREATE TABLE allowedous (
    ouid        varchar(3) NOT NULL REFERENCES orgunits (ouid),
    allowedouid varchar(3) NOT NULL REFERENCES orgunits (ouid),
    PRIMARY KEY (ouid, allowedouid)
);

CREATE TABLE partners (
    partnerid varchar(20) PRIMARY KEY,
    name      varchar(200) NOT NULL,
    tin       varchar(20) NOT NULL DEFAULT '',
    address   varchar(200) NOT NULL DEFAULT '',
    city      varchar(100) NOT NULL DEFAULT ''
);
